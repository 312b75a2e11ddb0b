// Stand-in for NGUI: the layouts. UIGrid (children in cells of cellWidth x cellHeight, maxPerLine to a line),
// UITable (children side by side by the size of their widgets, `columns` to a row), UIScrollView (a clipped panel
// whose content moves), UICenterOnChild (moves a scroll view so that its nearest child is in the middle).
// A grid or table lays out at Start and on the frame after repositionNow is set, then disables itself.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }
    public delegate void OnReposition();

    public Arrangement arrangement;
    public Sorting sorting;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    public bool hideInactive = true;
    public OnReposition onReposition;

    public bool repositionNow { set { if (value) enabled = true; } }

    protected virtual void Start() { Reposition(); enabled = false; }
    protected virtual void Update() { Reposition(); enabled = false; }

    // the children to lay out, in layout order
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    // from the top left: along a line, then down (Horizontal) or down a column, then right (Vertical)
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i, across = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 p = list[i].localPosition;
            if (arrangement == Arrangement.Horizontal) { p.x = cellWidth * along; p.y = -cellHeight * across; }
            else { p.x = cellWidth * across; p.y = -cellHeight * along; }
            list[i].localPosition = p;
        }
        if (onReposition != null) onReposition();
    }
}

public class UITable : UIWidgetContainer
{
    public int columns;
    public Vector2 padding;

    public bool repositionNow { set { if (value) enabled = true; } }

    protected virtual void Start() { Reposition(); enabled = false; }
    protected virtual void LateUpdate() { Reposition(); enabled = false; }

    // active children in order, each cell as large as its widgets plus padding; a new row after `columns` cells
    public void Reposition()
    {
        float x = 0f, y = 0f, rowHeight = 0f;
        int col = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            Vector3 size = NGUIMath.CalculateAbsoluteWidgetBounds(t).size;
            t.localPosition = new Vector3(x + padding.x + size.x * 0.5f, y - padding.y - size.y * 0.5f, t.localPosition.z);
            x += size.x + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2f);
            if (columns > 0 && ++col >= columns) { col = 0; x = 0f; y -= rowHeight; rowHeight = 0f; }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement = Movement.Horizontal;
    UIPanel _panel;
    Vector3 _startPosition;
    Vector2 _startOffset;

    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

    void Awake()
    {
        _panel = GetComponent<UIPanel>();
        _startPosition = transform.localPosition;
        if (_panel != null) _startOffset = _panel.clipOffset;
    }

    // back to the start of the content
    public void ResetPosition() { SetDragAmount(0f, 0f, false); }

    // 0,0 is the start of the content; the content's far end is not measured here, so only 0,0 moves it
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (x != 0f || y != 0f || _panel == null) return;
        transform.localPosition = _startPosition;
        _panel.clipOffset = _startOffset;
    }

    // whether the content had to be moved back inside the panel (never here: it is not measured)
    public bool RestrictWithinBounds(bool instant) { return false; }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnFinished();

    public OnFinished onFinished;
    public GameObject centeredObject { get; private set; }

    // centres the active child nearest to the middle of the panel above
    public void Recenter()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(transform);
        if (panel == null) return;
        Transform pt = panel.transform, nearest = null;
        Vector3 middle = new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f);
        float best = float.MaxValue;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            float d = (pt.InverseTransformPoint(t.position) - middle).sqrMagnitude;
            if (d < best) { best = d; nearest = t; }
        }
        if (nearest == null) return;
        // move the panel by the offset and its clipping the other way, so that the child shows in the middle
        Vector3 offset = pt.InverseTransformPoint(nearest.position) - middle;
        pt.localPosition -= Vector3.Scale(offset, pt.localScale);
        panel.clipOffset += new Vector2(offset.x, offset.y);
        centeredObject = nearest.gameObject;
        if (onFinished != null) onFinished();
    }
}
