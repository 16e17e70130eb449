/*
 * Points itemToFollow at the 'acc-head-pos' anchor under the character's 'head' ('char-body' sits
 * above it for 'horse' and 'daddy'), then lets the base class attach the piece. An unlisted name
 * leaves itemToFollow unchanged.
 */
using UnityEngine;

public class AccessoryHead : Accessory
{

	#region variable and properties
	private static string searchPartId = "head";
	private static string idToFollow = "acc-head-pos";
	#endregion variable and properties

	#region methods

	#region public

	public override void parseItem (Transform character)
	{
		switch (character.name){
		case "horse":
		case "daddy":
		itemToFollow = character.Find ("char-body").Find (searchPartId).Find (idToFollow);
		break;
		case "daddy-mirror":
		case "horse-mirror":
		case "animation-horse":
		case "animation-daddy":
		itemToFollow = character.Find (searchPartId).Find (idToFollow);
		break;
		}
		
        base.parseItem(character);
	}
	#endregion public

	#endregion methods 
}
