using UnityEngine;

/// <summary>
/// The busy indicator: the event "juhua" shows or hides its object; the server's answer hides it.
/// </summary>
public class NGUIJuhua : MonoBehaviour
{
    void Awake()
    {
        KBEngine.Event.registerOut("juhua", this, "juhua");
        juhua(false);
    }

    public void juhua(bool show)
    {
        gameObject.SetActiveRecursively(show);
    }

    void OnDestroy()
    {
        KBEngine.Event.deregisterOut(this);
    }
}
