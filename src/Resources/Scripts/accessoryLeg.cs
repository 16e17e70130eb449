/*
 * Picks the 'acc-leg-pos' anchor for one of four leg slots from the character's object name, then
 * lets the base parseItem attach the piece. For 'daddy' and 'horse', each slot has its own
 * top-level leg object. The mirror and animation variants nest the lower leg inside the upper one,
 * and the horse variants put both under 'head'. An unlisted name or slot leaves itemToFollow as it
 * was, and the base class destroys the piece if it is still null.
 */
using UnityEngine;

public class AccessoryLeg : Accessory
{
	public enum LegTypes {
		LEFT_UPPER, LEFT_LOWER, RIGHT_UPPER, RIGHT_LOWER,
	}
	#region public
	public LegTypes legType;
	#endregion public

	#region private
	private static string idToFollow = "acc-leg-pos";
	#endregion private
	#region methods

	#region public

	public override void parseItem (Transform character)
	{
		switch (character.name){
		case "daddy":
			switch (legType) {
			case LegTypes.LEFT_UPPER: 
				itemToFollow = character.Find ("leg-left-1-graphic").Find (idToFollow);
				break;
			case LegTypes.LEFT_LOWER: 
				itemToFollow = character.Find ("char-leg-left-2").Find (idToFollow);
				break;
			case LegTypes.RIGHT_UPPER:
				itemToFollow = character.Find ("leg-right-1-graphic").Find (idToFollow);
				break;
			case LegTypes.RIGHT_LOWER: 
				itemToFollow = character.Find ("char-leg-right-2").Find (idToFollow);
				break;
			} 
			break;
		case "horse":
			// On 'horse', the left slots use the 'leg-2' objects and the right slots the 'leg-1'
			// objects.
			switch (legType) {
			case LegTypes.LEFT_UPPER: 
				itemToFollow = character.Find ("leg-2-1-graphic").Find (idToFollow);
				break;
			case LegTypes.LEFT_LOWER: 
				itemToFollow = character.Find ("leg-2-2").Find (idToFollow);
				break;
			case LegTypes.RIGHT_UPPER:
				itemToFollow = character.Find ("leg-1-1-graphic").Find (idToFollow);
				break;
			case LegTypes.RIGHT_LOWER: 
				itemToFollow = character.Find ("leg-1-2").Find (idToFollow);
				break;
			} 
			break;
		case "daddy-mirror":
		case "animation-daddy":
			switch (legType) {
			case LegTypes.LEFT_UPPER: 
				itemToFollow = character.Find ("leg-left-1").Find (idToFollow);
				break;
			case LegTypes.LEFT_LOWER: 
				itemToFollow = character.Find ("leg-left-1").Find ("leg-left-2").Find (idToFollow);
				break;
			case LegTypes.RIGHT_UPPER:
				itemToFollow = character.Find ("leg-right-1").Find (idToFollow);
				break;
			case LegTypes.RIGHT_LOWER: 
				itemToFollow = character.Find ("leg-right-1").Find ("leg-right-2").Find (idToFollow);
				break;
			} 
			break;
		case "horse-mirror":
		case "animation-horse":
			switch (legType) {
			case LegTypes.LEFT_UPPER: 
				itemToFollow = character.Find ("head").Find ("leg-left-1").Find (idToFollow);
				break;
			case LegTypes.LEFT_LOWER: 
				itemToFollow = character.Find ("head").Find ("leg-left-1").Find ("leg-left-2").Find (idToFollow);
				break;
			case LegTypes.RIGHT_UPPER:
				itemToFollow = character.Find ("head").Find ("leg-right-1").Find (idToFollow);
				break;
			case LegTypes.RIGHT_LOWER: 
				itemToFollow = character.Find ("head").Find ("leg-right-1").Find ("leg-right-2").Find (idToFollow);
				break;
			} 
			break;
		}
        // These paths mirror AccessoryFree.getMappedConnectPath, so both need the same edit when
        // the character hierarchy changes.
        base.parseItem(character);
	}

	#endregion public
	#endregion methods 
}
