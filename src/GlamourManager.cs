/*
 * Singleton that places a pooled effect of the given prefab at a random point in an areaW by areaH
 * box centred on pos. The effect is turned by a random multiple of 90 degrees.
 */
using UnityEngine;

public class GlamourManager : MonoBehaviour
{
	//required
	public static GlamourManager script=null;
	//precache	
	public GameObject prefabGlamour;	
	public GameObject prefabGlamour1;	
	public GameObject prefabGlamourGoldText;	

	public void Start() {
		script=this;
		DontDestroyOnLoad (gameObject);
	}	

	public void addGlamour(Vector3 pos, float areaW, float areaH,GameObject type){
		GameObject glamour = Pool.get (type).gameObject;
		glamour.transform.position = pos + new Vector3 (Random.Range (-areaW * 0.5f, areaW * 0.5f), Random.Range (-areaH * 0.5f, areaH * 0.5f), 0);
		glamour.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Mathf.Floor (Random.value * 360 / 90) * 90));
	}

}
