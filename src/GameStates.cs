/// <summary>
/// Static events announcing two level milestones: character ready and first step. Each raise method
/// does nothing when nobody is subscribed.
/// </summary>
public static class GameStates
{
	public delegate void LevelCharacterReady();
	public static event LevelCharacterReady onLevelCharacterReady;

	public delegate void LevelFirstStep();
	public static event LevelFirstStep onLevelFirstStep;

	public static void levelCharacterReady() {
		if (onLevelCharacterReady != null) {
			onLevelCharacterReady();
		}
	}

	public static void levelFirstStep() {
		if (onLevelFirstStep != null) {
			onLevelFirstStep();
		}
	}
}
