/*
 * Shows the result of a hero draw and offers the same draw again. initComponent keeps the button's
 * normal and disabled sprite names as the single and multiple draw images, then builds one
 * GoodsIcon for each "item" child under Grid. updateByModle reads an object array of draw type,
 * count and cost, plus optional GoodsConfig entries. Those entries fill the icons and decide
 * whether the button is enabled. Clicking resends the stored draw through HeroDrawUI.sendDraw.
 */
using UnityEngine;

public class HeroDrawResultUI : WindowBase {

    UIButton _drawBtn;
    string _tenSpriteName;
    string _oneSpriteName;
    GoodsIcon[] _icons;
    UILabel _cost;
    UISprite _goldIcon;
    /// <summary>
    /// Indexed by drawType 0 to 5; types 3 to 5 reuse the currencies of 0 to 2, matching the pairs
    /// checked in updateBtn.
    /// </summary>
    static string[] goldNames = new string[] { "gold", "diamand", "heart", "gold", "diamand", "heart" };

    int _drawType;
    int _drawCount;
    int _costValue;


    public HeroDrawResultUI():base(){

    }

    public override void initComponent()
    {
        base.initComponent();
        _drawBtn = _transform.Find("drawBtn").GetComponent<UIButton>();
        _goldIcon = _transform.Find("goldIcon").GetComponent<UISprite>();
        _oneSpriteName = _drawBtn.normalSprite;
        _tenSpriteName = _drawBtn.disabledSprite;
        // The disabled sprite field only carries the second image, so it is cleared once its name
        // is saved.
        _drawBtn.disabledSprite = null;
        Transform[] itemTras = TransformUtil.getChildsByPreName(_transform.Find("Grid").transform, "item");
        _icons = new GoodsIcon[itemTras.Length];
        for (int i = 0; i < itemTras.Length; i++)
        {
            _icons[i] = new GoodsIcon(itemTras[i]);
        }
        _cost = _transform.Find("cost").GetComponent<UILabel>();
        EventDelegate.Add(_drawBtn.onClick, drawHandler);
    }

    /// <summary>
    /// Fills icons in order and marks the rest empty; e.g. 3 configs and 10 icons fill 0 to 2 and
    /// empty 3 to 9. More configs than icons overruns _icons.
    /// </summary>
    public void updateGoodsIcon(GoodsConfig[] configs)
    {     
        int i = 0;
        for (int n = configs.Length; i < n; i++)
        {         
            _icons[i].isNull = false;
            _icons[i].updateByConfig(configs[i]);
        }
        for (int n = _icons.Length; i < n; i++)
        {
            _icons[i].isNull = true;
        }
    }

    public override void updateByModle(object initData)
    {   
        object[] objs = initData as object[];
        if (objs != null)
        {
            // Entries 0 to 2 are unboxed as int, so they must be boxed ints in that order.
            updateUI((int)objs[0], (int)objs[1], (int)objs[2]);
        }
        // Without a fourth entry, the icons and the button's enabled state keep their previous
        // values.
        if (objs != null && objs.Length >= 4)
        {
            updateGoodsIcon(objs[3] as GoodsConfig[]);
            updateBtn();
        }
    }

    public void updateUI(int drawType, int drawCount, int costValue)
    {
        _drawType = drawType;
        _drawCount = drawCount;
        _costValue = costValue; 
        _cost.text = costValue.ToString();
        // Any count other than 1, for example 10, uses the saved disabled-sprite image.
        if (drawCount == 1)
        {
            _drawBtn.normalSprite = _oneSpriteName;
        }
        else
        {
            _drawBtn.normalSprite = _tenSpriteName;
        }
        IconMananger.instance.updateCommon(_goldIcon, goldNames[drawType]);
    }

    void updateBtn()
    {
        bool active = false;
        // Example: drawType 4, cost 280 and 300 diamonds match the second group, so the button is
        // enabled.
        if (((_drawType == 0 || _drawType == 3) && GameData.instance.myPlayer.gold >= _costValue) ||
            ((_drawType == 1 || _drawType == 4) && GameData.instance.myPlayer.diamond >= _costValue) ||
            ((_drawType == 2 || _drawType == 5) && GameData.instance.myPlayer.honor >= _costValue))
        {
            active = true;
        }

       
        _drawBtn.isEnabled = active;
    }

    private void drawHandler()
    {
        HeroDrawUI.sendDraw(_drawType, _drawCount, _costValue, false);
    }


}
