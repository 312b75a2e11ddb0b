/*
 * Window for a timed PvP mode: it shows the player's score, rank, reward count and two chosen
 * heroes from GameData, and lets the player pick heroes, start or cancel matching and open the
 * rank list. Matching state follows "pvp_math_result" events; setWait swaps the buttons and panels
 * and runs a 30-second countdown through TimerUtil, which close also stops. Hero picks come back
 * from the hero window through the "pvp_time_hero" event.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
/*
 * 
 * 超级pvp界面
 * */
public class PvPTImeUI : WindowBase
{

    private UIButton _closeBtn;
    private UIButton _hAdd1;
    private UISprite _hIcon1;
    private UILabel _rewardTime;
    private UILabel _pRank;
    private UILabel _pScore;
    private GameObject _mObj;
    private GameObject _mObj2;
    private UILabel _waitTime;
    private UIButton _hAdd0;
    private UISprite _hIcon0;
    private UIButton _fitBtn;
    private UIButton _unFitBtn;
    private UIButton _rankBtn;
    private GameObject _waitObj;

    public override void initComponent()
    {
        base.initComponent();
        _closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();
        _hAdd1 = _transform.Find("hAdd1").GetComponent<UIButton>();
        _hIcon1 = _transform.Find("hIcon1").GetComponent<UISprite>();
        _rewardTime = _transform.Find("rewardTime").GetComponent<UILabel>();
        _pRank = _transform.Find("pRank").GetComponent<UILabel>();
        _pScore = _transform.Find("pScore").GetComponent<UILabel>();
        _mObj = _transform.Find("mObj").gameObject;
        _mObj2 = _transform.Find("mObj2").gameObject;
        _waitTime = _transform.Find("mObj2/waitTime").GetComponent<UILabel>();
        _hAdd0 = _transform.Find("hAdd0").GetComponent<UIButton>();
        _hIcon0 = _transform.Find("hIcon0").GetComponent<UISprite>();
        _fitBtn = _transform.Find("fitBtn").GetComponent<UIButton>();
        _unFitBtn = _transform.Find("unFitBtn").GetComponent<UIButton>();
        _rankBtn = _transform.Find("rankBtn").GetComponent<UIButton>();
        _waitObj = _transform.Find("waitObj").gameObject;
        EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_hAdd1.onClick, btnClickHandler);
        EventDelegate.Add(_hAdd0.onClick, btnClickHandler);
        EventDelegate.Add(_fitBtn.onClick, btnClickHandler);
        EventDelegate.Add(_unFitBtn.onClick, btnClickHandler);
        EventDelegate.Add(_rankBtn.onClick, btnClickHandler);
        addUpdateEvent("pvp_math_result", resulthandler);
        addUpdateEvent("pvp_base_info", infoHandler);
        addUpdateEvent("pvp_time_hero", heroHandler);
    }

    void heroHandler(EventBase e)
    {
        freshHero();
    }

    void infoHandler(EventBase e)
    {
        freshUI();
    }

    /// <summary>
    /// objParams carries the result code: 1 enters the dungeon, 2 reports a failed match, 3 starts
    /// waiting and 4 stops it; other codes are ignored.
    /// </summary>
    void resulthandler(EventBase e)
    {
        int type = (int)(e as EventSimpleParam).objParams;
        //进入副本
        if (type == 1)
        {
            // Detaches this handler from "enter_dungeon" before dispatching that event with
            // dungeonID 1 and type 12.
            MvcEventDispatcher.instance.removeEventListener("enter_dungeon", resulthandler);
            MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, new object[] { 1, 12 }));
        }
        else if (type == 2)
        {
            MessageBoxManager.instance.addMes("匹配失败", null, null, null);
            setWait(false);
        }
        //匹配中
        else if (type == 3)
        {
            setWait(true);
        }
        //取消匹配
        else if (type == 4)
        {
            setWait(false);
        }
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // Draws cached data first, then sends requests 1251 (with 1) and 1186; the handlers
        // registered in initComponent redraw whenever their events fire.
        freshUI();
        NetManager.instance.sendProtoParams((uint)1251,1);
        NetManager.instance.sendProtoParams((uint)1186);
    }
    void freshUI()
    {
        PlayerPvPTimeData ppt = GameData.instance.myPlayer.pvpTime;
        freshHero();
        _pScore.text = ppt.score.ToString();
        // A rank of 0 or below shows the not-ranked text.
        _pRank.text = ppt.rank > 0 ? ppt.rank.ToString() : "未上榜";
        _rewardTime.text = GameData.instance.myPlayer.vipData.getPowerTime(6).ToString();
        // Each full refresh also leaves the waiting state and stops the countdown.
        setWait(false);
    }
    void freshHero()
    {
        PlayerPvPTimeData ppt = GameData.instance.myPlayer.pvpTime;
        // Each slot icon is hidden while its hero is unset.
        if (ppt.curFightHero == null)
        {
            _hIcon0.gameObject.SetActive(false);
        }
        else
        {
            _hIcon0.gameObject.SetActive(true);
            IconMananger.instance.updateHero(_hIcon0, ppt.curFightHero.config);
        }

        if (ppt.curFightHero2 == null)
        {
            _hIcon1.gameObject.SetActive(false);
        }
        else
        {
            _hIcon1.gameObject.SetActive(true);
            IconMananger.instance.updateHero(_hIcon1, ppt.curFightHero2.config);
        }
    }
    public void setWait(bool state)
    {
        _unFitBtn.gameObject.SetActive(state);
        _fitBtn.gameObject.SetActive(!state);
        // The waitObj panel is hidden in both states.
        _waitObj.SetActive(false);
        _mObj2.SetActive(state);
        _mObj.SetActive(!state);
        if (state)
        {
            // The countdown restarts at 30 each time waiting begins; updateTimeText runs once
            // right away so the label shows 30 without a one-second delay.
            _rTimeNum = 30;
            updateTimeText();
            TimerUtil.instance.registRepeatFunc(updateTimeText, 1.0f, -1);
        }
        else
        {
            TimerUtil.instance.unregistRepeatFunc(updateTimeText);
        }
    }
    public override void close()
    {
        base.close();
        // Stops the countdown so it does not keep writing to a closed window.
        TimerUtil.instance.unregistRepeatFunc(updateTimeText);
    }
    int _rTimeNum;
    /// <summary>
    /// Shows the value, then decrements: 30, 29 and so on down to 0, which then stays on screen.
    /// </summary>
    void updateTimeText()
    {
        
        _waitTime.text = _rTimeNum.ToString();

        if (_rTimeNum > 0)
        {
            _rTimeNum--;
        }
    }

    void btnClickHandler()
    {
        if (UIButton.current == _closeBtn)
        {
        }
        else if (UIButton.current == _hAdd1)
        {
            // The slot index passed, 1 here and 0 below, tells the hero window which slot to fill.
            UIManager.instance.loadWindow("pre_ui_pvp_hero", 1);
        }
        else if (UIButton.current == _hAdd0)
        {
            UIManager.instance.loadWindow("pre_ui_pvp_hero", 0);
        }
        else if (UIButton.current == _fitBtn)
        {
            // Sends the zero, one or two set heroes as heroid entries; the window enters waiting
            // before the request goes out.
            DynamicObj ids;
            List<DynamicObj> idss = new List<DynamicObj>();
            PlayerPvPTimeData ppt = GameData.instance.myPlayer.pvpTime;
            if (ppt.curFightHero != null)
            {
                ids = new DynamicObj("heroid", ppt.curFightHero.config.id);
                idss.Add(ids);
            }

            if (ppt.curFightHero2 != null)
            {
                ids = new DynamicObj("heroid", ppt.curFightHero2.config.id);
                idss.Add(ids);
            }
            setWait(true);
            NetManager.instance.sendProtoParams((uint)1151,new object[]{idss});
        }
        else if (UIButton.current == _rankBtn)
        {
            UIManager.instance.loadWindow("pre_ui_pvp_rank");
        }
        else if (UIButton.current == _unFitBtn)
        {
            // The wait state is cleared when a result of type 4 reaches resulthandler.
            NetManager.instance.sendProtoParams((uint)1184);
        }
    }
}
