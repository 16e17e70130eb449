/*
 * A gift pack with an id and a base chance. getChanceWithLuck multiplies the chance by luck and
 * caps it at chanceOutOf, so chance 30 with luck 4 gives 120, capped to 100.
 */
using UnityEngine;


//single gift pack
public class Gift {
	public string id;
	public float sortValue;
	public float chanceStepStart;
	public float chanceStepEnd;
	public float chanceOutOf;
	private float _chance;
	
	public Gift(string id, float chance, float chanceOutOf=100){
		this.id=id;
		this._chance=chance;			
		this.chanceOutOf=chanceOutOf;
	}
	
	public float getChanceWithLuck(float luck=1){
		float ret = _chance * luck;
		if (ret>chanceOutOf){
			ret = this.chanceOutOf;
		}		
		return ret;
	}
}
