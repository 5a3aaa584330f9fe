// Stand-in for the EZ GUI UI library (headless build): the shared types (IUIObject, POINTER_INFO, the
// input and value-changed delegates, UIManager) and the sprites (SimpleSprite, SpriteText), which keep
// what they are given.
using UnityEngine;

public interface IUIObject
{
    GameObject gameObject { get; }
    Transform transform { get; }
    bool controlIsEnabled { get; set; }
    void AddInputDelegate(EZInputDelegate del);
    void SetValueChangedDelegate(EZValueChangedDelegate del);
}

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }

    public INPUT_EVENT evt;
    public Vector3 devicePos;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZValueChangedDelegate(IUIObject obj);

// One per scene, made on first use; while blockInput is set no control takes input, nor one on a
// layer outside rayMask.
public class UIManager : MonoBehaviour
{
    static UIManager s_Instance;

    public bool blockInput;
    // The layers the GUI camera's ray hits (a scene sets it; all by default).
    public int rayMask = -1;

    public static UIManager instance
    {
        get
        {
            if (s_Instance == null) s_Instance = new GameObject("UIManager").AddComponent<UIManager>();
            return s_Instance;
        }
    }

    void Awake() { s_Instance = this; }
}

// What sprites, texts and controls share.
public class EZSprite : MonoBehaviour
{
    public float width, height;
    public Vector2 lowerLeftPixel, pixelDimensions;
    public Texture2D texture;
    public Color color = new Color(1f, 1f, 1f, 1f);
    [SerializeField] bool m_Hidden;

    public Color Color
    {
        get { return color; }
        set { SetColor(value); }
    }

    public virtual void SetColor(Color c) { color = c; }

    public virtual void Hide(bool tf)
    {
        m_Hidden = tf;
        Renderer r = GetComponent<Renderer>();
        if (r != null) r.enabled = !tf;
    }

    public bool IsHidden() { return m_Hidden; }

    public void SetLowerLeftPixel(float x, float y) { lowerLeftPixel = new Vector2(x, y); }
    public void SetPixelDimensions(float w, float h) { pixelDimensions = new Vector2(w, h); }
    public void SetTexture(Texture2D tex) { texture = tex; }
}

public class SimpleSprite : EZSprite
{
}

// TotalWidth is the longest line's character count times characterSize.
public class SpriteText : EZSprite
{
    public string text = "";
    public float characterSize = 20f;

    public string Text
    {
        get { return text ?? ""; }
        set { text = value ?? ""; }
    }

    public float TotalWidth
    {
        get
        {
            int longest = 0;
            foreach (string line in Text.Split('\n')) longest = System.Math.Max(longest, line.Length);
            return longest * characterSize;
        }
    }
}
