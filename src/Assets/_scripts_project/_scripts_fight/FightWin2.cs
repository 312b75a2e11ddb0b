/*
 * Shows the PvP time-match result panel with the first reward item from FightWin.pvpTimeGoods and
 * the score change read from PvPTimeController. The win or fail object and the score text are
 * chosen by the sign of scoreChange. The return button closes the panel and, through FightUtil,
 * goes back to the map or the main screen depending on the current dungeon type.
 */
using UnityEngine;

/// <summary>
/// 战斗胜利框
/// </summary>
public class FightWin2 : WindowBase
{
    private UISprite _goods1;
    private UILabel _itemNum;
    private UIButton _returnBtn;
    private GameObject _winObj;
    private UILabel _sAdd;
    private GameObject _failObj;

    //初始化组件
    public override void initComponent()
    {
        base.initComponent();
        _goods1 = _transform.Find("goods1").GetComponent<UISprite>();
        _itemNum = _transform.Find("goods1/itemNum").GetComponent<UILabel>();
        _returnBtn = _transform.Find("returnBtn").GetComponent<UIButton>();
        _winObj = _transform.Find("winObj").gameObject;
        _sAdd = _transform.Find("sAdd").GetComponent<UILabel>();
        _failObj = _transform.Find("failObj").gameObject;
        EventDelegate.Add(_returnBtn.onClick, btnClickHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // Only the first shared PvP item gets an icon; with an empty list the slot is hidden.
        if (FightWin.pvpTimeGoods.Count > 0)
        {            
            _goods1.gameObject.SetActive(true);
            IconMananger.instance.updateGoods(_goods1, FightWin.pvpTimeGoods[0].config);                
        }
        else
        {
            _goods1.gameObject.SetActive(false);
        }
        // Zero counts as a win, so exactly one of the two objects is active.
        _winObj.gameObject.SetActive(PvPTimeController.instance.scoreChange >= 0);
        _failObj.gameObject.SetActive(PvPTimeController.instance.scoreChange < 0);
        int score = PvPTimeController.instance.scoreChange;
        // Non-negative scores get a "+" prefix, and negatives keep their own minus sign. For
        // example, 0 gives "+0" and -5 gives "-5".
        _sAdd.text = (score >= 0 ? "+" : string.Empty) + score;
    }

    private void btnClickHandler()
    {
        closeWin();
        // Normal dungeons return to the map. Every other type, including guard and activity
        // dungeons, goes back to main.
        if (DungeonSceneMan.instance.curType == (int)DungeonType.NormalDungeon)
        {
            FightUtil.returnMap();
        }
        else if(DungeonSceneMan.instance.curType == (int)DungeonType.GuardDungeon || DungeonUtils.testIfTypeIsActivity(DungeonSceneMan.instance.curType))
        {
            FightUtil.backToMain();
        }
        else
        {
            FightUtil.backToMain();
        }
    }
}
