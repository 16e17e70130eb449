/*
 * Gives a GameObject a public integer sort value.
 */
using UnityEngine;

public class CustumePoint : MonoBehaviour {

	public int sort;
}
