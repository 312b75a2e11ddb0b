/*
 * Runs a two-pool draw window, where each pool panel (p1/draw1 and p1/draw2) is a DrawIcon showing
 * its reward, its single and ten-draw prices and its free-draw status. Opening the window through
 * updateByModle asks the server for draw info. The draw_info_change event then binds cost configs
 * 1 and 2 to the panels and starts a once-per-second refresh of the free status, which close
 * stops. A buy button checks the price or free eligibility, records in the static isTen whether a
 * single (1) or ten draw (2) was sent, switches item flying to Delay and sends the request.
 * draw_result_change then hands isTen and the result data to the result window.
 */
using UnityEngine;
using Proto;
using System;

/// <summary>
/// 许愿池
/// </summary>
public class DrawUI : WindowBase
{
    private DrawIcon _icon1;
    private DrawIcon _icon2;

    public DrawUI()
    {

    }
    /// <summary>
    /// Static and shared by both panels; each draw request overwrites it, so the result window gets
    /// the kind of the latest request. It is 0 before any draw.
    /// </summary>
    private static int isTen = 0;
    public override void initComponent()
    {
        base.initComponent();
        _icon1 = new DrawIcon(_transform.Find("p1/draw1"));
        _icon2 = new DrawIcon(_transform.Find("p1/draw2"));

        addUpdateEvent("draw_info_change", drawInfoHandler);
        addUpdateEvent("draw_result_change", drawResultChange);

        EventDelegate.Add(_transform.Find("closeObj/closeBtn").GetComponent<UIButton>().onClick, closeWin);
    }

    /// <summary>
    /// 初始化抽1抽10奖池本次免费时间剩余次数
    /// </summary>
    private void InitialDrawInfo()
    {
        NetManager.instance.sendProtoParams((uint)MessageType.C_DRAW_INFO);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        InitialDrawInfo();
    }

    private void drawInfoHandler(EventBase e)
    {
        GoodsDrawCostConfig g1 = GameData.instance.configData.getDrawCost(1);
        GoodsDrawCostConfig g2 = GameData.instance.configData.getDrawCost(2);

        _icon1.updateByData(g1);
        _icon2.updateByData(g2);
        // Registered only after server draw data arrives, so the countdown starts with real data;
        // close unregisters updateFree.
        TimerUtil.instance.registRepeatFunc(updateFree, 1, -1);
    }

    /// <summary>
    /// 抽奖结果返回的抽奖信息（展示动画）
    /// </summary>
    /// <param name="e"></param>
    private void drawResultChange(EventBase e)
    {
        DynamicObj param = (e as EventSimpleParam).dObjParams;
        // Events without parameter data are ignored.
        if (param == null) return;
        UIManager.instance.loadWindow("pre_ui_draw_result", new object[] { isTen, param["type"], param["data"] });
    }

    private void updateFree()
    {
        _icon1.updateFreeCost();
        _icon2.updateFreeCost();
    }
    public override void close()
    {
        base.close();
        TimerUtil.instance.unregistRepeatFunc(updateFree);
        // Puts item flying back to Direct, undoing the Delay that the buy buttons set.
        GainItemManager.instance.mode = FlyMode.Direct;        
    }

    public override void open()
    {
        base.open();
        // Both panels play their tween in reverse on open, the same call the up button makes.
        _icon1._tween.Play(false);
        _icon2._tween.Play(false);
    }


    /// <summary>
    /// One draw-pool panel; it keeps the bound config and the free state worked out by
    /// updateFreeCost, which btnClickHandler relies on.
    /// </summary>
    private class DrawIcon
    {
        private UILabel _gName;
        private UILabel _dCost0;
        private UILabel _dTime0;
        private UILabel _dTime1;
        private UILabel _dCost1;
        private UILabel _dCost2;
        private UIButton _buyBtn2;
        private UIButton _downBtn;
        private UISprite _downBtnTips;
        private UISprite _buyBtn1Tips;
        private UIButton _upBtn;
        private UIButton _buyBtn1;
        private UISprite _gIcon;
        private Transform _transform;
        public TweenPosition _tween;
        private GoodsDrawCostConfig _config;
        private bool isFree; // 判断是否是免费
        private int retainTime;// 剩余免费次数
        private string _tmpStr;
        public DrawIcon(Transform tf)
        {
            _transform = tf;
            _gName = _transform.Find("gName").GetComponent<UILabel>();
            _dCost0 = _transform.Find("dCost0").GetComponent<UILabel>();
            _dTime0 = _transform.Find("dTime0").GetComponent<UILabel>();
            _dTime1 = _transform.Find("dTime1").GetComponent<UILabel>();
            _dCost1 = _transform.Find("dCost1").GetComponent<UILabel>();
            _dCost2 = _transform.Find("dCost2").GetComponent<UILabel>();
            _buyBtn2 = _transform.Find("buyBtn2").GetComponent<UIButton>();
            _downBtn = _transform.Find("downBtn").GetComponent<UIButton>();
            _downBtnTips = _transform.Find("downBtn/tipPoint").GetComponent<UISprite>();
            _buyBtn1Tips = _transform.Find("buyBtn1/tipPoint").GetComponent<UISprite>();
            _upBtn = _transform.Find("upBtn").GetComponent<UIButton>();
            _buyBtn1 = _transform.Find("buyBtn1").GetComponent<UIButton>();
            _gIcon = _transform.Find("gIcon").GetComponent<UISprite>();
            _tween = _transform.GetComponent<TweenPosition>();

            EventDelegate.Add(_buyBtn2.onClick, btnClickHandler);
            EventDelegate.Add(_downBtn.onClick, btnClickHandler);
            EventDelegate.Add(_upBtn.onClick, btnClickHandler);
            EventDelegate.Add(_buyBtn1.onClick, btnClickHandler);
        }

        public void updateByData(GoodsDrawCostConfig cf)
        {
            _config = cf;
            //根据奖池内容显示掉落物品
            AwardsIcon.updateIconAll(cf.reward, _gIcon, _gName, null);
            // The ten-draw price is the third value of the first cost2 entry; the single-draw
            // price is read from cost1 the same way.
            _dCost2.text = _config.cost2[0][2].ToString();
            updateFreeCost();
            // The free markers use the isFree just computed by updateFreeCost; they are set only
            // here, not on the per-second refresh.
            if (_downBtnTips && _buyBtn1Tips)
            {
                _downBtnTips.gameObject.SetActive(isFree);
                _buyBtn1Tips.gameObject.SetActive(isFree);
            }           
        }

        /// <summary>
        /// 刷新抽奖内容花费（）
        /// </summary>
        public void updateFreeCost()
        {
            //免费持续时间
            DateTime endTime = GameData.instance.myPlayer.drawData.getFreeEndTime(_config.id);
            DateTime now = GameData.instance.serverTime;
            retainTime = GameData.instance.myPlayer.drawData.getRetaintime(_config.id);
            string head = null;

            // A draw is free only if draws remain and the cooldown end has passed. Example: 2
            // left, end 10:00, server time 10:05 gives the free label; otherwise both labels show
            // the single-draw price.
            if (retainTime > 0 && now > endTime)  //当剩余次数大于0并且免费持续时间已失效时
            {
                head = "本次免费";
                isFree = true;
            }
            else
            {
                isFree = false;
                head = _config.cost1[0][2].ToString();
            }
            _dCost0.text = head;
            _dCost1.text = head;

            ///////////////////////////////////////////

            string str = null;
            // While draws remain and the cooldown is still running, both time labels count down
            // hours:minutes:seconds; 1h 2m 3s left shows 01:02:03.
            if (retainTime > 0 && now < endTime)   //当剩余次数大于0并且免费时间持续时
            {
                TimeSpan ts = endTime - now;
                str = string.Format("{0:00}:{1:00}:{2:00}后免费", ts.Hours, ts.Minutes, ts.Seconds);
            }
            else   
            {
                // For pool 2 without a free draw, the countdown runs to one day after endTime; end
                // 10:00 and now 15:00 shows 19:00:00. A free pool 2 shows nothing, and other pools
                // show remaining/freeMax.
                if (_config.id == 2)
                {
                    if (isFree)
                    {
                        str = string.Empty;
                    }
                    else
                    {
                        TimeSpan ts = endTime.AddDays(1) - now;
                        str = string.Format("{0:00}:{1:00}:{2:00}后免费", ts.Hours, ts.Minutes, ts.Seconds);
                    }
                }
                else
                {
                    str = "剩余免费次数"+ retainTime + "/" + _config.freeMax; 
                }
            }
            // At the exact end instant neither comparison above holds, so pool 2 with draws left
            // is blanked here.
            if (retainTime > 0 && now == endTime && _config.id == 2)
            {
                str = string.Empty;
            }
            _dTime0.text = str;
            _dTime1.text = str;
        }

        /// <summary>
        /// 按钮点击响应函数
        /// </summary>
        private void btnClickHandler()
        {
            // All four buttons share this handler; UIButton.current tells which one fired.
            if (UIButton.current == _buyBtn2)
            {
                if (!checkGoldOrDiamond(_config.cost2))
                {
                    return;
                }
                // Ten draws are always priced by cost2 and have no free path.
                isTen = 2;
                GainItemManager.instance.mode = FlyMode.Delay;
                NetManager.instance.sendProtoParams((uint)MessageType.C_DRAW_TEN, _config.id);
            }
            else if (UIButton.current == _downBtn)
            {
                _tween.Play(true);
            }
            else if (UIButton.current == _upBtn)
            {
                _tween.Play(false);
            }
            else if (UIButton.current == _buyBtn1)
            {
                // A single draw skips the price check only when it is free and draws remain;
                // otherwise cost1 has to be affordable.
                if (!(isFree && retainTime > 0) && !checkGoldOrDiamond(_config.cost1))
                {
                    return;
                }
                isTen = 1;
                GainItemManager.instance.mode = FlyMode.Delay;
                NetManager.instance.sendProtoParams((uint)MessageType.C_DRAW, _config.id);
            }
        }

        private bool checkGoldOrDiamond(int[][] costs) {
            // On failure, the message returned through the out parameter is shown as a tip.
            bool can = UIUtil.canCost(costs, out _tmpStr);
            if (!can) {
                ToolTipManager.instance.showNormalMes(_tmpStr);
            }
            return can;
        }
    }

}
