/*
 * Shows a tooltip of reward items next to a given object. updateByModle expects an object array
 * holding the reward entries and the anchor GameObject. initial clones one AwardsIcon row per
 * entry, then sizes the background to the row count and moves the tooltip relative to the anchor.
 * close destroys the rows.
 */
using UnityEngine;


public class VitalityTipUI : WindowBase
{

    private UISprite _iconBg;
    private UIGrid _preGrid;
    private GameObject _preObj;
    private float childHeight;

    public VitalityTipUI()
    {

    }

    public override void initComponent()
    {
        base.initComponent();

        _iconBg = _transform.Find("iconBg").GetComponent<UISprite>();
        _preGrid = _transform.Find("grid").GetComponent<UIGrid>();
        _preObj = _transform.Find("grid/good").gameObject;
        _preObj.transform.parent = _transform;
        // The row height is taken from the template's collider and used to size the background.
        childHeight = _preObj.GetComponent<BoxCollider>().size.y;
        _preObj.SetActive(false);

    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);

        object[] data = initData as object[];

        if (data != null)
        {
            //通过数据传递
            int[][] items = data[0] as int[][];
            GameObject parent = data[1] as GameObject;
            initial(items, parent);
        }
    }

    public void initial(int[][] data, GameObject parent)
    {
        GameObject item = null;
        for (int i = 0; i < data.Length; i++)
        {
            item = NGUITools.AddChild(_preGrid.gameObject, _preObj);
            item.SetActive(true);
            AwardsIcon ai = new AwardsIcon(item.transform);
            ai.updateByConfig(data[i]);
        }

        _preGrid.repositionNow = true;
        // Three rows with a childHeight of 50 give a height of 3 * 50 + 60 = 210. The template
        // sits outside the grid, so it is not counted.
        _iconBg.height = (int)(_preGrid.transform.childCount * childHeight + 60);
        // The tooltip moves to the anchor's world x, at a quarter of its world y.
        _transform.position = new Vector3(parent.transform.position.x, parent.transform.position.y/4, 0);
    }

    public override void close()
    {
        base.close();
        TransformUtil.destroyAllChild(_preGrid.transform);
    }

}
