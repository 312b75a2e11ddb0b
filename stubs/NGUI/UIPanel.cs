// Stand-in for NGUI: UIPanel (a group of widgets with its own depth, alpha and clipping rectangle), UIDrawCall (only
// its clipping kinds) and UIRoot (the top of the interface, which NGUI scales to the screen; here one unit = one pixel).
using UnityEngine;

public class UIPanel : UIRect
{
    float _alpha = 1f;
    public int depth;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    // clipping rectangle: centre x, y and size z, w; clipOffset moves it with the scrolled content
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
    public Vector2 clipOffset;

    public override float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }

    // width of what the panel shows: its clipping rectangle, or the whole screen
    public float width { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.z : Screen.width; } }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIRoot : MonoBehaviour { }
