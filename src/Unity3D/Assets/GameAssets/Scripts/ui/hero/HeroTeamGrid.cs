/*
 * Acts as the NGUI drag-and-drop item for hero icons and fight slots. A drag starts only when the
 * item holds hero data. The item records itself in the static current and may drag a clone that
 * shows the same hero. On release it passes the drop surface and current's GameObject to current's
 * onDropRelease, then clears current.
 */
using UnityEngine;

public class HeroTeamGrid : UIDragDropItem
{
    private HeroData _data;
	public SimpleDelegate.GameObjsDelegate onDropRelease;
    public GameObject clonePre;

    public static HeroTeamGrid current = null;

    protected override void Start(){base.Start();}

    protected override void OnDragDropStart(){base.OnDragDropStart();}
    protected override void OnDragStart(){
        // Ignores the drag if the item is disabled or mTouchID already records a touch.
        if (!enabled || mTouchID != int.MinValue) return;

        if (restriction != Restriction.None) 
        {
            if (restriction == Restriction.Horizontal) 
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                // A horizontal restriction needs the drag to move at least as far in x as in y. A
                // vertical restriction needs the reverse.
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == Restriction.Vertical) 
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y)) return;
            }
            else if (restriction == Restriction.PressAndHold) return;
        }

        if (_data == null)
            return;

        // current stays the original item, not the clone, so the release handler and the data it
        // reads belong to where the drag began.
        current = this;

        if (cloneOnDrag)
        {
			GameObject go = null;
			if(clonePre == null){
				// Without clonePre the item copies its own GameObject. The clone is then placed at
				// the finger position rather than over the original.
				go = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			}else{
				go = NGUITools.AddChild(transform.parent.gameObject, clonePre);
			}
			
			go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;

            UIButtonColor bc = go.GetComponent<UIButtonColor>();
            if (bc != null) bc.defaultColor = GetComponent<UIButtonColor>().defaultColor;

            // Points NGUI's touch at the clone, so later move and release events go to the clone.
            UICamera.currentTouch.dragged = go;
            Vector2 pos = NGUIMath.ScreenToPixels(UICamera.currentTouch.pos, transform.parent);
            go.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
            HeroTeamGrid item = go.GetComponent<HeroTeamGrid>();
            HeroIcon icon = new HeroIcon(go.transform);
            icon.updateByData(_data);
            item.data = _data;
			// Start and OnDragDropStart are called directly because the freshly created clone must
			// begin dragging in this same event.
			item.Start();
            item.OnDragDropStart();
        }
        else OnDragDropStart();
    }
    protected override void OnDragDropMove(Vector2 delta){base.OnDragDropMove(delta);}
    protected override void OnDragDropRelease(GameObject surface)
    {
        // Reads current before base.OnDragDropRelease runs, then resets current so a later drag
        // starts clean.
        if (current != null && current.onDropRelease != null)
            current.onDropRelease(new GameObject[] { surface, current.gameObject});

        base.OnDragDropRelease(surface);
        current = null;
    }
    public HeroData data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
        }
    }
}
