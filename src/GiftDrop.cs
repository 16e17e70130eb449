/*
 * Tags a pooled gift with its type so collection can tell golden gifts from standard ones.
 */
using UnityEngine;

public class GiftDrop : MonoBehaviour
{
	//configuration
	public enum GiftType{GOLDEN, STANDARD};
	public GiftType type;    
}
