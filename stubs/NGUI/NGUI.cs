// Stand-in for the NGUI user-interface library (not here): widgets, tweens, anchors, tables and input events, as far as the game calls them.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1;
}

/// <summary>Animates from its start over duration seconds once delay has passed, then disables itself.</summary>
public class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 0.5f;
    float elapsed;

    public void ResetToBeginning()
    {
        elapsed = 0;
        Sample(0);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        Sample((elapsed - delay) / duration);
        if (elapsed - delay >= duration) enabled = false;
    }

    protected virtual void Sample(float factor) { }
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 0;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.zero, to = Vector3.one;

    protected override void Sample(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

public class UIAnchor : MonoBehaviour
{
    public GameObject container;
    public Vector2 relativeOffset;
}

public class UIStretch : MonoBehaviour
{
    public Vector2 relativeSize;
}

/// <summary>repositionNow lays the active children out in a column on the next update, then the table disables itself.</summary>
public class UITable : MonoBehaviour
{
    public bool repositionNow;

    /// <summary>False: the table's panel was made transparent before it was shown; the layout shows it again.</summary>
    public bool show = true;
    public float cellHeight = 100;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        float y = 0;
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            Transform item = transform.GetChild(i);
            if (!item.gameObject.active) continue;
            item.localPosition = new Vector3(0, -y, 0);
            y += cellHeight;
        }
        if (!show)
        {
            show = true;
            UIPanel panel = transform.parent.GetComponent<UIPanel>();
            if (panel != null) panel.alpha = 1;
        }
        enabled = false;
    }
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
}

public class UIScrollView : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

/// <summary>Turns the OnPress and OnDrag messages of its object into calls of onPress and onDrag.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public BoolDelegate onPress;
    public VectorDelegate onDrag;

    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>Set by the host.</summary>
    public static Camera currentCamera;
}
