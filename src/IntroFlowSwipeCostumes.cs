/*
 * Works like the character swipe step but counts costume updates from the accessory manager. After
 * itemsToSwipe updates (two by default) it unsubscribes, hides its hint and calls nextStep on the
 * intro manager one second later. The hint shows only while the walk-in closet scene is loaded.
 * Unlike the character step, it counts updates in any scene from Start on.
 */
using UnityEngine;

public class IntroFlowSwipeCostumes : IntroItem
{
    public GameObject prefabHintText;
    public int itemsToSwipe = 2;

    private int _currentSwipeCount = 0;
    private GameObject _message;
    private HintMessage _messageScript;

    public void Start()
    {
        DontDestroyOnLoad(gameObject);

        ManagerTransition.script.onSceneLoaded += checkState;
        AccessoryManager.script.onCostumeUpdate += costumeUpdated;

        _message = (GameObject)GameObject.Instantiate(prefabHintText);
        _messageScript = _message.GetComponent<HintMessage>();
        DontDestroyOnLoad(_message);

        checkState();
    }

    public void OnDestroy()
    {
        ManagerTransition.script.onSceneLoaded -= checkState;
        AccessoryManager.script.onCostumeUpdate -= costumeUpdated;
        Destroy(_message);
    }

    private void costumeUpdated()
    {
        _currentSwipeCount++;

        if (_currentSwipeCount >= itemsToSwipe)
        {
            AccessoryManager.script.onCostumeUpdate -= costumeUpdated;
            _messageScript.hide();

            introScript.Invoke("nextStep", 1.0f);
        }
    }

    private void checkState()
    {
        if (Application.loadedLevelName.Contains("walk_in_closet") == true)
        {
            _message.transform.position = new Vector3(0, -Statics.script.halfScreenH + 2.27f, 0);
            _messageScript.show();
        }
        else
        {
            _messageScript.hide();
        }
    }
}
