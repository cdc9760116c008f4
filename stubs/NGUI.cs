// Small replacement for the NGUI widgets the scripts use (UILabel, UIToggle, UIButton, UISprite,
// UIEventListener): only the members they call.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
    public string spriteName = string.Empty;
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UIButton : MonoBehaviour
{
}

/// <summary>Passes clicks on a GameObject on to the handlers added to onClick.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject a_go);
    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject a_go)
    {
        var listener = a_go.GetComponent<UIEventListener>();
        return listener ? listener : a_go.AddComponent<UIEventListener>();
    }
}
