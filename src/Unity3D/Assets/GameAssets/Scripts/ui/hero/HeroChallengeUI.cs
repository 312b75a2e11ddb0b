/*
 * Builds one row for each of the player's hero challenges from a hidden template row. Each row
 * shows the boss name looked up through the challenge and monster configs, the remaining times,
 * the power rate and a challenge button tagged with the challenge id. The list is rebuilt from
 * scratch when the window receives data and whenever refresh_challenge_ok fires, and it is emptied
 * on close. A button press sends its challenge id to the server. A fight_reward_result with no
 * reward data shows the out-of-attempts message.
 */
using UnityEngine;

/// <summary>
/// 英雄挑战：各挑战的BOSS、剩余次数、强度，点击挑战进入
/// </summary>
public class HeroChallengeUI : WindowBase
{
    private UIGrid _grid;
    private GameObject _itemPre;

    public override void initComponent()
    {
        base.initComponent();
        _grid = _transform.Find("view/grid").GetComponent<UIGrid>();
        _itemPre = _transform.Find("view/grid/itemPre").gameObject;
        // Moving the template out of the grid keeps it safe from clear, which destroys every grid
        // child.
        _itemPre.transform.parent = _transform;
        NGUITools.SetActive(_itemPre, false);

        addUpdateEvent("refresh_challenge_ok", refreshHandler);
        addUpdateEvent("fight_reward_result", refusedHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        updateView();
    }

    private void refreshHandler(EventBase e)
    {
        updateView();
    }

    private void updateView()
    {
        clear();
        foreach (HeroChallengeData data in GameData.instance.myPlayer.getHeroChallengeDatas())
        {
            GameObject go = NGUITools.AddChild(_grid.gameObject, _itemPre);
            // The copy starts inactive like the template. It has to be shown before Reposition,
            // which skips inactive children.
            NGUITools.SetActive(go, true);
            go.name = "item" + data.id;
            HeroChallengeConfig config = GameData.instance.configData.getHeroChallengeConfigByID(data.id);
            MonsterConfig boss = GameData.instance.configData.getMonsterConfigByID(config.bossid);
            go.transform.Find("name").GetComponent<UILabel>().text = boss.name;
            go.transform.Find("times").GetComponent<UILabel>().text = data.remainTimes.ToString();
            go.transform.Find("power").GetComponent<UILabel>().text = data.powerRate.ToString();
            // The id is stored on the button itself so that the one shared challengeHandler can
            // read it back from UIButton.current.
            go.transform.Find("challengeBtn").gameObject.AddComponent<ParamMono>().p1 = data.id;
            EventDelegate.Add(go.transform.Find("challengeBtn").GetComponent<UIButton>().onClick, challengeHandler);
        }
        _grid.Reposition();
    }

    //挑战被拒(221)：没有奖励
    private void refusedHandler(EventBase e)
    {
        if (DungeonSceneMan.instance.rewardData == null)
        {
            MessageBoxManager.instance.addMes("今日挑战次数已经用完！");
        }
    }

    private void challengeHandler()
    {
        // UIButton.current is only set while a clicked button runs its onClick list, so this
        // handler only works when called from a click.
        int id = UIButton.current.GetComponent<ParamMono>().p1;
        NetManager.instance.sendProtoParams(216u, id);
    }

    public override void close()
    {
        base.close();
        clear();
    }

    private void clear()
    {
        TransformUtil.destroyAllChild(_grid.transform);
    }
}
