/*
 * Shows a dungeon result from DefDungeonController's instance data. Each entry in the reward
 * object's count list gets a ranking row, and each entry in its rewardCount list gets a reward
 * icon. The window also shows the wave reached and a win or fail icon chosen by crystal HP. Rows
 * and icons beyond the list lengths are hidden, and OK calls FightUtil.backToMain and closes the
 * window.
 */
using UnityEngine;
using System;

public class DefResultUI : WindowBase
{
    private UIButton _okBtn;
    private UISprite _failIcon;
    private UISprite _winIcon;
    private UILabel _wave;

    private Transform[] _goods;
    private Transform[] _ranks;

    public DefResultUI()
    {
    }

    public override void initComponent()
    {
        base.initComponent();
        _okBtn = _transform.Find("okBtn").GetComponent<UIButton>();
        _failIcon = _transform.Find("failIcon").GetComponent<UISprite>();
        _winIcon = _transform.Find("winIcon").GetComponent<UISprite>();
        _wave = _transform.Find("wave").GetComponent<UILabel>();

        EventDelegate.Add(_okBtn.onClick, btnClickHandler);

        _goods = TransformUtil.getChildsByPreName(_transform, "good", false);
        _ranks = TransformUtil.getChildsByPreName(_transform, "rank", false);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        DynamicObj rewardObj = DefDungeonController.instance.rewardObj;
        if (rewardObj == null)
        {
            // A missing reward object is replaced by one with two empty lists, so every rank row
            // and reward slot is hidden.
            rewardObj = new DynamicObj(new object[] { "count", new DynamicObj[0], "rewardCount", new DynamicObj[0] });
        }

        DynamicObj[] rankList = rewardObj["count"] as DynamicObj[];
        for (int i = 0; i < _ranks.Length; i++)
        {
            if (i >= rankList.Length)
            {
                _ranks[i].gameObject.SetActive(false);
            }
            else
            {
                _ranks[i].gameObject.SetActive(true);
                // pos is used 1-based: pos 1 reads _roleDatas[0].
                int pos = Convert.ToInt32(rankList[i]["pos"]) ;//0 1 2 ;
                int kill = Convert.ToInt32(rankList[i]["sumkill"]);
                int smKill = Convert.ToInt32(rankList[i]["smsumkill"]); 

                PlayerRoleData roleData = DefDungeonController.instance._roleDatas[pos - 1];
                // A row whose role slot is empty is hidden even though a rank entry exists.
                if (roleData == null)
                {
                    _ranks[i].gameObject.SetActive(false);
                }
                else
                {
                    _ranks[i].Find("pName").GetComponent<UILabel>().text = roleData.rName;
                    _ranks[i].Find("pKill").GetComponent<UILabel>().text = kill.ToString();
                    _ranks[i].Find("smKill").GetComponent<UILabel>().text = smKill.ToString();
                }
            }
        }

        DynamicObj[] rewardList = rewardObj["rewardCount"] as DynamicObj[];
        for (int i = 0; i < _goods.Length; i++)
        {
            if (i >= rewardList.Length)
            {
                _goods[i].gameObject.SetActive(false);
            }
            else
            {
                _goods[i].gameObject.SetActive(true);
                // Each reward is rebuilt as a {type, id, num} triple for AwardsIcon.updateIconAll,
                // with no name label.
                int tpye = Convert.ToInt32(rewardList[i]["type"]);
                int id = Convert.ToInt32(rewardList[i]["id"]);
                int num = Convert.ToInt32(rewardList[i]["num"]);
                AwardsIcon.updateIconAll(
                    new int[] { tpye, id, num },
                    _goods[i].Find("icon").GetComponent<UISprite>(),
                    null,
                    _goods[i].Find("num").GetComponent<UILabel>()
                    );
            }
        }
        _wave.text = DefDungeonController.instance._wave.ToString();
        // Exactly one icon shows: crystal HP above 0 is a win, 0 or below a fail.
        _winIcon.gameObject.SetActive(DefDungeonController.instance._crystalHp > 0);
        _failIcon.gameObject.SetActive(DefDungeonController.instance._crystalHp <= 0);
    }

    private void btnClickHandler()
    {
        if (UIButton.current == _okBtn)
        {
            // Returns to main before the window closes.
            FightUtil.backToMain();
            closeWin();
        }
    }
}
