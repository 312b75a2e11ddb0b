/*
 * Spends diamonds to mint gold, one or ten at a time. Opening the window sends request 425. The
 * mintage_info event sets the remaining count and fills the cost and yield labels. A mint request
 * (427 for one, 430 for ten after confirmation) is answered by mintage_result, whose strings
 * become result rows one by one in a coroutine. isPlay blocks further presses until that coroutine
 * ends, and _curTimes drops by the whole batch as soon as it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MintageUI: WindowBase
{
    /// <summary>
    /// Base value of getGold; with teamGet 100, a level 30 player sees 20000 + 30*100 = 23000.
    /// </summary>
    public const int Money = 20000; 	//    20000
    private GameObject _mintageMessage;
    private UIGrid _tipsPoint;
    private UIButton _makeBtn;
    private UIButton _makeMoreBtn;
    private UILabel _maxLabel;
    private UILabel _currentLabel;
    private UILabel _expendLabel;
    private UILabel _getLabel;
    private GameObject _itemObj;
    private UILabel _useDiamond;
    private UILabel _getCoins;
    private UISprite _critMessage;
    private GameObject _splitBg;
    public int getGold;				//    Money+玩家等级*teamGet
    
    /// <summary>
    /// Not reset when the window reopens, so row shading carries on from the previous session.
    /// </summary>
    private int _calcCount;			//    计算TEXT行列变化用的计数;
    public int diamondExp = 20;				//    铸造为玩家加的经验倍数;
    public int teamGet = 100;				//    团队副本增加的金币数量;
    public float timeSpilt;				//    时间周期;
    
    private List<GameObject> _allTtems;

    private int _makeCount = 10;		//    铸造10次计数;
    /// <summary>
    /// Reset to 9999 on each open. Each new row takes the current value and then lowers it, giving
    /// item9999, item9998 and so on.
    /// </summary>
    private int markCount = 9999;		//    计算铸造GameOBJ,要从大到小命名;
    public int _curTimes = 0;			//    当前剩余次数;
    private int _vipMaxTime;			//    VIP等级提升多少次;

    private GameObject _tips;

    private GameObject _crit;
    private float[] _rate = new float[] { 0.8f, 0.1f, 0.06f, 0.025f, 0.01f, 0.005f };
    private int[] _critRate = new int[] { 0, 2, 3, 5, 7, 9 };
    private string mintageType = "mintage_one";
    private bool isPlay = false;
    public override void initComponent()
    {
        base.initComponent();
        _itemObj = _transform.Find("item").gameObject;
        _tips = _transform.Find("tweentips").gameObject;
        _crit = _transform.Find("crit").gameObject;
        _mintageMessage = _transform.Find("mintageMessage").gameObject;
        _tipsPoint = _mintageMessage.transform.Find("tips").GetComponent<UIGrid>();
        _makeBtn = _transform.Find("makeBtn").GetComponent<UIButton>();
        _makeMoreBtn = _transform.Find("makeMoreBtn").GetComponent<UIButton>();
        _maxLabel = _transform.Find("maxLabel").GetComponent<UILabel>();
        _currentLabel = _transform.Find("currentLabel").GetComponent<UILabel>();
        _expendLabel = _transform.Find("expendLabel").GetComponent<UILabel>();
        _getLabel = _transform.Find("getLabel").GetComponent<UILabel>();
        _tips.SetActive(false);
        _crit.SetActive(false);
        EventDelegate.Add(_makeBtn.onClick, coinMaking);
        EventDelegate.Add(_makeMoreBtn.onClick, coinMaking);
        addUpdateEvent("mintage_info", serverCall);//获取铸造信息;
        addUpdateEvent("mintage_result", resultCall);//铸造返回的结果;

    }

    /// <summary>
    /// Clears old result rows and the row list, shows 0 remaining until the server answers, then
    /// sends request 425.
    /// </summary>
    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        markCount = 9999;
        _allTtems = new List<GameObject>();
        TransformUtil.destroyAllChild(_tipsPoint.transform);
        InitialOptionHide(false);

        _currentLabel.text = "0";
        NetManager.instance.sendProtoParams(425u);
    }
    
    //======================================网络回调    

    private void serverCall(EventBase e)//返回铸告信息,先计算,再初始化面板;
    {
        // Remaining mints are getTotalTime(9) minus mintageCount; for example, 30 and 12 leave 18,
        // which enables both buttons.
        _vipMaxTime = GameData.instance.myPlayer.vipData.getTotalTime(9);
        _curTimes = _vipMaxTime - GameData.instance.myPlayer.mintageCount ;
        InitialData();
        useCountChange(_curTimes);
    }



    //这里是生成Mark文字生成;
    private void resultCall(EventBase e)
    {
        // A null payload shows the not-enough-diamonds message. A string[] payload starts the row
        // animation, and any other payload type is ignored.
        object p = (e as EventSimpleParam).objParams;
        if (p != null)
        {
            string[] temp = p as string[];
            if (temp != null)
            {
                isPlay = true;
                StartCoroutine(createMintageInfo(temp));
            }
        }
        else
        {
            ToolTipManager.instance.showNormalMes("钻石不够哦！");
        }
        
    }
    //=======================================初始化数据
    private void InitialData()
    {
        _maxLabel.text = _vipMaxTime.ToString();
        _currentLabel.text = _curTimes.ToString();
        // The cost shown is that of the next mint, looked up by the number of mints already made.
        _expendLabel.text = GameData.instance.configData.BuyGoldConfigByTime(GameData.instance.myPlayer.mintageCount).ToString();
        getGold = Money + GameData.instance.myPlayer.playerLevel*teamGet;
        _getLabel.text = getGold.ToString();
    }
    /// <summary>
    /// money格式：“+num"
    /// </summary>
    private void makeTweenTips(string money)
    {
        GameObject tempTween = NGUITools.AddChild(_transform.gameObject, _tips);
        tempTween.SetActive(true);
        tempTween.GetComponentInChildren<UILabel>().text = "+" + money;
        Destroy(tempTween,0.8f);
    }

    private void makeCritTips(string crit)
    {
        // Crit values below 1 show nothing. Otherwise a sprite named crit plus the value (for
        // example crit3) pops up for 0.7 s.
        if (int.Parse(crit) < 1)
            return;
        GameObject CritTween = NGUITools.AddChild(_transform.gameObject, _crit);
        CritTween.SetActive(true);
        CritTween.GetComponentInChildren<UISprite>().spriteName = "crit" + crit;
        Destroy(CritTween,0.7f);
    }
    /// <summary>
    /// The ten-mint button needs at least _makeCount (10) remaining and the single button at least
    /// 1; disabled buttons get the black sprite. With 7 remaining, only the single button stays
    /// blue.
    /// </summary>
    private void useCountChange(int count)
    {
        _currentLabel.text = count.ToString();
        if (count < _makeCount)
        {
            _makeMoreBtn.enabled = false;
            _makeMoreBtn.normalSprite = "btn_black10";
        }
        else
        {
            _makeMoreBtn.enabled = true;
            _makeMoreBtn.normalSprite = "btn_blue10";
        }
        if (count < 1)
        {
            _makeBtn.enabled = false;
            _makeBtn.normalSprite = "btn_black";
        }
        else
        {
            _makeBtn.enabled = true;
            _makeBtn.normalSprite = "btn_blue";
        }
    }

    private void InitialOptionHide(bool state)
    {
        _itemObj.SetActive(state);
    }

    //铸造按钮控制台

    private void coinMaking()
    {
        // Both buttons share this handler and are told apart by UIButton.current. A single mint
        // checks the next cost against the balance before sending 427. Ten mints add up the next
        // ten costs and ask for confirmation, passing the total to resultOption.
        if (isPlay)         //还没有播放完;
            return;
        int needDiamond = GameData.instance.configData.BuyGoldConfigByTime(GameData.instance.myPlayer.mintageCount);
        int times = 1;
        if (UIButton.current == _makeBtn)
        {
            if (_curTimes - times < 0)
                return;

            if (GameData.instance.myPlayer.diamond - needDiamond < 0)
            {
                ToolTipManager.instance.showNormalMes("钻石不足" + needDiamond + "哦！");
            }
            else
            {
                NetManager.instance.sendProtoParams(427u);
            }
        }
        else if (UIButton.current == _makeMoreBtn)
        {
            if (_curTimes - _makeCount < 0)
                return;
            needDiamond = calcTenMintage();
            MessageBoxManager.instance.addMes("是否消耗" + needDiamond + "钻石铸造10次？", resultOption, needDiamond, new int[] { 0, 1 });
        }
    }

    /// <summary>
    /// Adds up the per-mint cost for mintageCount, mintageCount+1 and so on through the tenth,
    /// since each mint can cost a different amount. tempId is a local copy, so mintageCount is
    /// unchanged.
    /// </summary>
    private int calcTenMintage()
    {
        int needDiamond = 0;                //计算10次所需要钻石
        int tempId = GameData.instance.myPlayer.mintageCount;
        for (int i = 0; i < _makeCount; i++)
            needDiamond += GameData.instance.configData.BuyGoldConfigByTime(tempId++);
        return needDiamond;
    }


    /// <summary>
    /// p1 is the total from calcTenMintage. Request 430 goes out only on confirm (0) and only when
    /// the balance covers that total.
    /// </summary>
    private void resultOption(int result, object p1)
    {
        if (result == 0)
        {
            if (GameData.instance.myPlayer.diamond - (int)p1 < 0)
            {
                ToolTipManager.instance.showNormalMes("钻石不足" + (int)p1 + "哦！");
            }
            else
            {
                NetManager.instance.sendProtoParams(430u);
            }
        }
    }

    /// <summary>
    /// Each string is split on commas into diamonds spent, crit value and gold gained; for example,
    /// "50,2,23000" shows 50, sprite crit2 and 23000. _curTimes drops by the whole batch at once,
    /// while tempCount counts down per row, so the remaining label falls one step at a time. A
    /// batch waits timeSpilt seconds between rows and a single result waits one frame; the grid is
    /// repositioned a frame after each row.
    /// </summary>
    private IEnumerator createMintageInfo(string[] makingArray)
    {
        int makeCount = makingArray.Length;
        int tempCount = _curTimes;
        _curTimes -= makeCount;
        string[] tempStr = null;
        for (int i = 0; i < makeCount; i++)
        {
            tempStr = makingArray[i].Split(',');
            GameObject objTemp = NGUITools.AddChild(_tipsPoint.gameObject, _itemObj);
            objTemp.name = "item" + markCount--;
            objTemp.SetActive(true);
            UILabel useD = objTemp.transform.Find("useDiamond").GetComponent<UILabel>();
            UILabel getCoins = objTemp.transform.Find("getCoins").GetComponent<UILabel>();
            UISprite critMessage = objTemp.transform.Find("critMessage").GetComponent<UISprite>();
            GameObject splitBg = objTemp.transform.Find("splitBg").gameObject;
            //设置使用的钻石和获得的金币
            useD.text = tempStr[0];
            critMessage.spriteName = "crit" + tempStr[1];
            getCoins.text = tempStr[2];
            //根据计数判断背景显示;
            if (_calcCount % 2 == 0)
            {
                splitBg.SetActive(true);
            }
            else
            {
                splitBg.SetActive(false);
            }
            _calcCount++;
            _allTtems.Add(objTemp);
            if (makeCount > 1)
                yield return new WaitForSeconds(timeSpilt);
            else
                yield return 0;
            makeTweenTips(tempStr[2]);
            makeCritTips(tempStr[1]);
            tempCount--;
            useCountChange(tempCount);
            yield return 0;
            _tipsPoint.repositionNow = true;
        }
        // coinMaking is unblocked only after the last row has been shown.
        isPlay = false;
    }
}
