/*
 * A persistent singleton that maps each overlay prefab in its serialized list to the prefab's
 * runtime type. add(type) instantiates the prefab registered for that type, and an unknown type
 * only logs an error. When ALL_COSTUMES_AVAILABLE is set at Awake, the first level-character-ready
 * event adds the free-costumes overlay.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class OverlayManager : MonoBehaviour
{
    public static OverlayManager script;

    [SerializeField]
    private List<Overlay> _overlays;
    private Dictionary<Type, Overlay> _typeToOverlay;

    public void Awake()
    {
        if (script != null)
        {
            // A later duplicate destroys only its own component, and the first manager stays in
            // script.
            Destroy(this);
            return;
        }

        script = this;
        DontDestroyOnLoad(this);

        parseOverlays();
        if (Settings.ALL_COSTUMES_AVAILABLE)
        {
            GameStates.onLevelCharacterReady += addFreeCostumesVersion;
        }
    }

    private void addFreeCostumesVersion()
    {
        // Unsubscribes first, so the overlay is added only once per run.
        GameStates.onLevelCharacterReady -= addFreeCostumesVersion;
        add(typeof(OverlayFreeCostumesVersion));
    }

    private void parseOverlays()
    {
        if (_typeToOverlay != null)
        {
            return;
        }

        _typeToOverlay = new Dictionary<Type, Overlay>();
        int count = _overlays.Count;
        Overlay overlay;

        for (int i = 0; i < count; i++)
        {
            overlay = _overlays[i];
            // Dictionary.Add throws on a repeated key, so each overlay type may appear only once
            // in the list.
            _typeToOverlay.Add(overlay.GetType(), overlay);
        }
    }

    public void add(Type type)
    {
        Overlay overlay = getOverlayFromType(type);

        if (overlay == null)
        {
            Debug.LogError("Overlay does not exist!");
            return;
        }

        GameObject.Instantiate(overlay);
    }

    private Overlay getOverlayFromType(Type type)
    {
        if (_typeToOverlay.ContainsKey(type) == false)
        {
            return null;
        }

        return _typeToOverlay[type];
    }
}
