/*
 * Singleton that spawns a burst of pooled dust around a point. It sets each piece's layer and
 * explosion scale and jitters its x and y by up to randomOffset.
 */
using UnityEngine;

public class DustManager:MonoBehaviour {
	public static DustManager script=null;
	public GameObject prefabDust;
	
	public void Start() {
		script=this;
		DontDestroyOnLoad (this);
	}

	public void addDust(Vector3 pos, Vector3 scaleExplision, int layer, int amount=8, float randomOffset=1){
		GameObject dust=null;
        for (int i = 0; i < amount; i++) {
            dust = Pool.get(prefabDust).gameObject;
            dust.layer = layer;
            dust.GetComponent<Dust>().scaleExplosion = scaleExplision;
            dust.transform.position = pos + new Vector3(Random.Range(-randomOffset, randomOffset), Random.Range(-randomOffset, randomOffset), 0);
        }
	}	
}
