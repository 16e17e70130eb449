/*
 * Base for intro steps: keeps an id and fetches the intro manager in Awake, so any subclass that
 * overrides Awake must call base.
 */
using UnityEngine;

public class IntroItem : MonoBehaviour
{
    public int id;
    protected IntroFlowManager introScript;

    public virtual void Awake()
    {
        introScript = IntroFlowManager.script;
    }

    public virtual void removeAndDestroy()
    {
        Destroy(gameObject);
    }
}
