// Stand-in for NGUI: UIDragDropItem, an object the user drags (or whose copy is dragged, with cloneOnDrag) and drops
// on another; NGUI sends it OnDragStart, OnDrag and OnDragEnd, and UIDragDropItem.current is the item being dragged.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }

    public static UIDragDropItem current;

    public Restriction restriction;
    public bool cloneOnDrag;
    // the touch dragging this item, int.MinValue when none
    protected int mTouchID = int.MinValue;

    protected virtual void Start() { }

    // a drag starts unless the restriction refuses its direction
    protected virtual void OnDragStart()
    {
        if (!enabled || mTouchID != int.MinValue || restriction == Restriction.PressAndHold) return;
        if (restriction != Restriction.None && UICamera.currentTouch != null)
        {
            Vector2 d = UICamera.currentTouch.totalDelta;
            if (restriction == Restriction.Horizontal ? Mathf.Abs(d.x) < Mathf.Abs(d.y) : Mathf.Abs(d.x) > Mathf.Abs(d.y)) return;
        }
        if (!cloneOnDrag) { OnDragDropStart(); return; }
        GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
        clone.transform.localPosition = transform.localPosition;
        UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
        item.Start();
        item.OnDragDropStart();
    }

    void OnDrag(Vector2 delta) { if (enabled && mTouchID != int.MinValue) OnDragDropMove(delta); }

    void OnDragEnd() { if (enabled && mTouchID != int.MinValue) OnDragDropRelease(UICamera.hoveredObject); }

    protected virtual void OnDragDropStart()
    {
        current = this;
        mTouchID = 0;
        if (UICamera.currentTouch != null) UICamera.currentTouch.dragged = gameObject;
    }

    protected virtual void OnDragDropMove(Vector2 delta) { transform.localPosition += (Vector3)delta; }

    // dropped on surface: a dragged copy goes away
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mTouchID = int.MinValue;
        if (cloneOnDrag) Destroy(gameObject);
        current = null;
    }
}
