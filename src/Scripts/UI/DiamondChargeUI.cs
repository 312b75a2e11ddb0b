/*
 * Window that lists every diamond-add config as a clickable card and uses a toggle to switch to a
 * paged view of VIP rights. updateByModle rebuilds the card grid on each open, and close destroys
 * the clones again. PageTurner calls turnPageHandler with a zero-based page, whose text comes from
 * VipRightDisplayController for level page + 1. The carPre and pagePre templates are assigned from
 * outside and hidden after use.
 */
using UnityEngine;

/// <summary>
/// 钻石不足的界面
/// </summary>
public class DiamondChargeUI : WindowBase
{
    public GameObject carPre;
    public  GameObject pagePre;

    private UIButton _vipBtn;
    private UILabel _vipLv;
    private UIProgressBar _vipBar;
    private UILabel _vipExp;
    private UILabel _vipNextDiamond;
    private UILabel _vipNextLv;
    private UIScrollView _view;
    private UIGrid _grid;
    private PageTurner _pageTurner;

    private UIToggle _switch;

    private Transform _vipRightTf;
    private Transform _buyDiamondTf;

    private VipRightDisplayController _vipDisplay = new VipRightDisplayController();

    public override void initComponent()
    {
        base.initComponent();
        _vipRightTf = _transform.Find("vipRight");
        _buyDiamondTf = _transform.Find("view");
        _vipBtn = _transform.Find("vipBtn").GetComponent<UIButton>();
        _vipLv = _transform.Find("vipLv").GetComponent<UILabel>();
        _vipBar = _transform.Find("vipBar").GetComponent<UIProgressBar>();
        _vipExp = _transform.Find("vipExp").GetComponent<UILabel>();
        _vipNextDiamond = _transform.Find("vipNextDiamond").GetComponent<UILabel>();
        _vipNextLv = _transform.Find("vipNextLv").GetComponent<UILabel>();
        _view = _transform.Find("view").GetComponent<UIScrollView>();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();

        UIButton leftBtn = _transform.Find("vipRight/leftBtn").GetComponent<UIButton>();
        UIButton rightBtn = _transform.Find("vipRight/rightBtn").GetComponent<UIButton>();
        // Pages are built from pagePre with the arrow buttons; the callback fills each page's
        // text.
        _pageTurner = new PageTurner(_transform.Find("vipRight/pages"), pagePre,15, leftBtn, rightBtn);
        _pageTurner.setOnTurnPageCallBack(turnPageHandler);

        _switch = _transform.Find("Toggle").GetComponent<UIToggle>();

        // The toggle on shows the VIP rights, and off shows the diamond list.
        EventDelegate.Add(_switch.onChange, changeTabHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);


        // Earlier clones are removed before rebuilding, and ResetPosition scrolls the view back to
        // its start.
        TransformUtil.destroyAllChild(_grid.transform);
        DiamondAddConfig[] models = GameData.instance.configData.getDiamondAdds();
        for (int i = 0; i < models.Length; i++)
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, carPre);
            NGUITools.SetActive(go, true);
            CardIcon icon = new CardIcon(go.transform);
            icon.onClick = iconClickHandler;
            icon.updateByData(models[i]);
        }
        _grid.repositionNow = true;
        _view.ResetPosition();

        // The templates are hidden only after cloning; each clone was activated explicitly, so it
        // stays visible.
        NGUITools.SetActive(carPre, false);
        NGUITools.SetActive(pagePre, false);

    }
    private void turnPageHandler(Transform tf, int page)
    {
        // Pages are zero-based, so page 0 shows level 1.
        tf.Find("content").GetComponent<UILabel>().text = _vipDisplay.getDisplayStringByLevel(page+1);
    }


    private void iconClickHandler(CardIcon icon)
    {

    }

    public override void close()
    {
        base.close();
        // Clones are destroyed on close, and updateByModle rebuilds them on the next open.
        TransformUtil.destroyAllChild(_grid.transform);
    }
    /// <summary>
    /// Binds one config to a cloned card and reports clicks through onClick when the clone has a
    /// UIEventListener.
    /// </summary>
    private class CardIcon
    {

        public delegate void Click(CardIcon icon);
        public Click onClick;

        private UISprite _icon;
        private UILabel _dName;
        private UILabel _des;
        private UILabel _cost;

        private DiamondAddConfig _data;
        private Transform _transform;

        public CardIcon(Transform tf)
        {
            this._transform = tf;
            this._icon = TransformUtil.tryGetCompoent<UISprite>(tf, "icon");
            this._dName = TransformUtil.tryGetCompoent<UILabel>(tf, "dName");
            this._des = TransformUtil.tryGetCompoent<UILabel>(tf, "des");
            this._cost = TransformUtil.tryGetCompoent<UILabel>(tf, "cost");

            UIEventListener listener = tf.GetComponent<UIEventListener>();
            if (listener)
            {
                listener.onClick = clickHandler;
            }
        }

        public DiamondAddConfig data
        {
            get { return this._data; }
        }

        public Transform transform
        {
            get { return this._transform; }
        }

        public void updateByData(DiamondAddConfig data)
        {
            this._data = data;
            // The sprite changes only if the atlas holds "card" plus the icon value; otherwise the
            // prefab's sprite stays.
            if (this._icon && this._icon.atlas != null)
            {
                if (this._icon.atlas.GetSprite("card" + data.icon) != null)
                    this._icon.spriteName = "card" + data.icon;
            }
            if (this._dName)
            {
                this._dName.text = data.name;
            }
            if (this._des)
            {
                bool hasBought = GameData.instance.myPlayer.shopData.hasBoughtCard(data.id);
                // A type 1 config the player has already bought shows des2; every other config
                // shows des1.
                this._des.text = (data.type == 1 && hasBought) ? data.des2 : data.des1;

            }
            if (this._cost)
            {
                this._cost.text = data.cost.ToString();
            }
        }

        private void clickHandler(GameObject go)
        {
            if (this.onClick != null)
                this.onClick(this);
        }
    }

    private void changeTabHandler()
    {
        if (_switch.value)
        {
            showVipRight();
        }
        else
        {
            showBuyDiamond();
        }
    }
    private void showVipRight()
    {
        _vipRightTf.gameObject.SetActive(true);
        _buyDiamondTf.gameObject.SetActive(false);
    }
    private void showBuyDiamond()
    {
        _vipRightTf.gameObject.SetActive(false);
        _buyDiamondTf.gameObject.SetActive(true);
    }
}
