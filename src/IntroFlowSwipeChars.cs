/*
 * Runs one intro step. It shows a hint and waits until the player has swiped through itemsToSwipe
 * characters, then hides the hint and asks the intro manager to advance one second later. The step
 * and its hint both survive scene loads. Each loaded scene is checked, and only the walk-in closet
 * scene shows the hint and listens for character changes.
 */
using UnityEngine;

public class IntroFlowSwipeChars : IntroItem
{
    public GameObject prefabHintText;
    public int itemsToSwipe = 1;

    private int _currentSwipeCount = 0;

    private GameObject _message;
    private HintMessage _messageScript;

    public void Start()
    {
        DontDestroyOnLoad(gameObject);

        _message = (GameObject)GameObject.Instantiate(prefabHintText);
        _messageScript = _message.GetComponent<HintMessage>();
        DontDestroyOnLoad(_message);

        ManagerTransition.script.onSceneLoaded += checkState;
        checkState();
    }

    public void OnDestroy()
    {
        if (CharacterSelector.script != null)
        {
            CharacterSelector.script.onNewCharacter -= newCharSelected;
        }
        ManagerTransition.script.onSceneLoaded -= checkState;

        Destroy(_message);
    }

    private void newCharSelected()
    {
        _currentSwipeCount++;

        // With the default itemsToSwipe of 1, the first character change ends the step.
        if (_currentSwipeCount >= itemsToSwipe)
        {
            CharacterSelector.script.onNewCharacter -= newCharSelected;
            _messageScript.hide();

            introScript.Invoke("nextStep", 1.0f);
        }
    }

    private void checkState()
    {
        if (Application.loadedLevelName.Contains("walk_in_closet") == true)
        {
            _message.transform.position = new Vector3(0, -Statics.script.halfScreenH + 2.3f, 0);
            _messageScript.show();

            CharacterSelector.script.onNewCharacter += newCharSelected;
        }
        else
        {
            _messageScript.hide();
        }
    }
}
