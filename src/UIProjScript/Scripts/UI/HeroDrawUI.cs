/*
 * Lets the player buy a single or ten-item draw for one draw type, showing that type's icon,
 * currency sprite and two prices. sendDraw checks and deducts the matching currency, rolls draw
 * configs, forces a wanted-level item into multi-draws when none was rolled, and grants each
 * reward. Pending-draw details live in static fields, so the goods-change listener can count
 * grants down and open the result window once every expected item has arrived, then unregister
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// HeroDrawUI 解读：
/// - 包含一抽/多抽逻辑以及资源显示
/// </summary>
public class HeroDrawUI : WindowBase
{
    /// <summary>
    /// Indexes iconNames and goldNames directly and goldCounts in pairs; sendDraw maps types 0 and
    /// 3 to gold, 1 and 4 to diamond, 2 and 5 to honor.
    /// </summary>
    public int drawType = 0;
    public string[] iconNames;
    public string[] goldNames;
    /// <summary>
    /// Two prices per type: for type 1, goldCounts[2] is the single-draw price and goldCounts[3]
    /// the ten-draw price.
    /// </summary>
    public int[] goldCounts;

    private UISprite _iconSp;
    private UISprite _goldSp0;
    private UISprite _goldSp1;
    private UILabel _goldCount0;
    private UILabel _goldCount1;
    private UIButton _oneDraw;
    private UIButton _tenDraw;

    /// <summary>
    /// Counts down the goods still expected from the current draw; the three fields after the list
    /// are only forwarded to the result window.
    /// </summary>
    private static int  _drawNum = 0;
    private static List<GoodsConfig> _addConfigs;
    private static int _sendDrawType;
    private static int _sendDrawNumType;
    private static int _sendDrawCost;

    public override void initComponent()
    {
        base.initComponent();
        _oneDraw = transform.Find("oneDraw").GetComponent<UIButton>();
        _tenDraw = transform.Find("tenDraw").GetComponent<UIButton>();

        _iconSp = transform.Find("iconSp").GetComponent<UISprite>();
        _goldSp0 = transform.Find("goldSp0").GetComponent<UISprite>();
        _goldSp1 = transform.Find("goldSp1").GetComponent<UISprite>();

        _goldCount0 = transform.Find("goldCount0").GetComponent<UILabel>();
        _goldCount1 = transform.Find("goldCount1").GetComponent<UILabel>();

        EventDelegate.Add(_oneDraw.onClick, oneHandler);
        EventDelegate.Add(_tenDraw.onClick, tenHandler);

        //从前往后分别是金币，钻石，爱心
        goldNames = new string[]
        {
            "gold","diamand","heart",
        };
    }

    public override void updateByModle(object initData)
    {
        // initData must be a boxed int or this cast throws.
        drawType =  (int)initData;
        setType(drawType);
    }

    public void setType(int type)
    {
        drawType = type;
        _iconSp.spriteName = iconNames[type];
        // Both price sprites show the same currency, chosen by type.
        IconMananger.instance.updateCommon(_goldSp0, goldNames[type]);
        IconMananger.instance.updateCommon(_goldSp1, goldNames[type]);
        _goldCount0.text = goldCounts[type*2].ToString();
        _goldCount1.text = goldCounts[type * 2 + 1].ToString();
    }

    private void oneHandler()
    {
        // The window closes before the currency check, so it stays closed even when the draw is
        // refused.
        closeWin();
        sendDraw(drawType, 1, goldCounts[drawType * 2],false);
    }

    private void tenHandler()
    {
        closeWin();
        //十连必有tab所需品质的道具
        sendDraw(drawType, 10, goldCounts[drawType*2+1],false);
    }

    public static void sendDraw(int type, int num,int cost,bool oneFree)
    {
        _sendDrawCost = cost;
        _drawNum = num;
        _sendDrawType = type;
        _sendDrawNumType = num;

        // A free draw skips both this check and the later deduction.
        if (!oneFree)
        {
            if (_sendDrawType == 0 || _sendDrawType == 3)
            {
                if (GameData.instance.myPlayer.gold < cost)
                {
                    MessageBoxManager.instance.addMes("金币不足");
                    // Returning here happens before any listener is added or anything is deducted.
                    return;
                }
            }
            if (_sendDrawType == 1 || _sendDrawType == 4)
            {
                if (GameData.instance.myPlayer.diamond < cost)
                {
                    MessageBoxManager.instance.addMes("钻石不足");
                    return;
                }
            }
            if (_sendDrawType == 2 || _sendDrawType == 5)
            {
                if (GameData.instance.myPlayer.honor < cost)
                {
                    MessageBoxManager.instance.addMes("爱心不足");
                    return;
                }
            }
        }

        //开启抽取resultui的缓存
        GainItemManager.instance.mode = 3;
        // Registered before any goods are added so every grant below is counted by
        // goodsChangeHandler.
        MvcEventDispatcher.instance.addEventListener("goods_data_change",goodsChangeHandler,false);
        List<GoodsConfig> list =  GameData.instance.configData.getGoodsConfigByType(ItemType.All);
        GoodsDrawConfig[] config = GameData.instance.configData.getRandomInGoodsDraw(_drawNum,_sendDrawType);



        bool tenDrawHasTab = false;
        // Stays -1 for type 2, which the guarantee check below skips anyway.
        int levelSWant = -1;//10连抽必然会获得一个该level或者高于该level的装备
        if (_sendDrawType == 0) //ban通抽tab
        {
            levelSWant = 0;
        }
        else if (_sendDrawType == 1) //高级抽tab
        {
            levelSWant = 1;
        }
        else if (_sendDrawType == 3)//神之抽tab
        {
            levelSWant = 0;
        }
        else if (_sendDrawType == 4)//神之抽tab
        {
            levelSWant = 1;
        }
        else if (_sendDrawType == 5)//神之抽tab
        {
            levelSWant = 2;
        }

        // Single draws and type 2 draws need no guaranteed item.
        if (_drawNum == 1 || _sendDrawType == 2)//一抽或者爱心抽
        {
            tenDrawHasTab = true;
        }
        else
        {
            foreach (var c in config)
            {
                // Only an exact level match counts, so a ten-draw holding only higher levels still
                // gets a replacement.
                if (c.goodsLv == levelSWant)
                {
                    tenDrawHasTab = true;
                    break;
                }
            }
        }

        if(tenDrawHasTab == false)
        {
            // Rolls one config at the wanted level and writes it into the last slot; if none is
            // found, the roll is kept and only a warning is logged.
            GoodsDrawConfig[] cc = GameData.instance.configData.getRandomInGoodsDraw(1, _sendDrawType, levelSWant);
            if (cc == null)
            {
                SimpleDebug.Warning("ten draw can find special, type:" + _sendDrawType + "need:" + levelSWant,SimpleDebug.WarnigLevel.Default);
            }
            else
            {
                config[num - 1] = cc[0];
            }
        }

        //扣费逻辑
        if (!oneFree)
        {
            if (_sendDrawType == 0 || _sendDrawType == 3)
            {
                GameData.instance.myPlayer.gold -= cost;
            }
            else if (_sendDrawType == 1 || _sendDrawType == 4)
            {
                GameData.instance.myPlayer.diamond -= cost;
            }
            else if (_sendDrawType == 2 || _sendDrawType == 5)
            {
                GameData.instance.myPlayer.honor -= cost;
            }
            // Sent after any deduction so currency displays can refresh.
            MvcEventDispatcher.instance.dispatch(new EventBase("gold_change"));
        }


        //固定物品的获取
        for (int i = 0; i < num; i++)
        {
            // Each draw grants one unit of its config's reward[1]; each resulting positive goods
            // change decrements _drawNum.
            GoodsProtoHandler.addGoods(config[i].reward[1],1);
        }
    }

    private static void goodsChangeHandler(EventBase e)
    {
        GoodsChangeData data = (e as EventSimpleParam).objParams as GoodsChangeData;
        // Only gains are counted; removals don't advance the draw.
        if (data.changeNum > 0)
        {
            _drawNum--;
            if (_addConfigs == null)
            {
                _addConfigs = new List<GoodsConfig>(); 
            }
            _addConfigs.Add(data.config);
            // For a ten-draw, the tenth positive change brings _drawNum to 0 and triggers the
            // result window.
            if (_drawNum <= 0)
            {
                GoodsConfig[] cs = _addConfigs.ToArray();
                _addConfigs.Clear();
                 //开启物品获取界面
                UIManager.instance.loadWindow("pre_ui_hero_draw_result", new object[]{_sendDrawType,_sendDrawNumType,_sendDrawCost,cs});
                // The mode is switched to 2 and the listener removed, so later goods changes no
                // longer feed this draw.
                GainItemManager.instance.mode = 2;
                MvcEventDispatcher.instance.removeEventListener("goods_data_change", goodsChangeHandler);
            }
        }
    }

}
