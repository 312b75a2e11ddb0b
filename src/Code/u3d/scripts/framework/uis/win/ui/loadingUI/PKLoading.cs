/*
 * Drives the PK loading screen. updateUI restarts the progress bar tween and fills the two role
 * panels, from the PvP data when curType is 12 or from the pkData1 challenge when it is 6. It then
 * schedules endTn after tnTime seconds. endTn sets the static isTnEnd and dispatches
 * loading_bar_tn_end, so other code can wait for the bar to finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class PKLoading : MonoBehaviour
{

    private UITweener _bar;
    public float tnTime = 2.0f;
    public static bool isTnEnd = false;
    public void updateUI()
    {
        if (_bar == null)
        {
            // First call only: registers the panel with UISortManager at layer 7 and caches the
            // bar.
            UISortManager.instance.addPanelToLayer(gameObject.GetComponent<UIPanel>(), 7, 0);
            _bar = transform.Find("bar").GetComponent<TweenProgressBar>();
        }

        _bar.ResetToBeginning();
        _bar.Play();

        //显示人物信息
        if (DungeonSceneMan.instance.curType == 12)
        {
            updateRoleIcon(transform.Find("role0"), GameData.instance.myPlayer.role, GameData.instance.myPlayer.role.otherPvPHeroListFromSvr);
            updateRoleIcon(transform.Find("role1"), PvPTimeController.instance.enemyRoleData, PvPTimeController.instance.enemyRoleData.otherPvPHeroListFromSvr);
            transform.Find("pvpObj").gameObject.SetActive(false);
        }
        else if (DungeonSceneMan.instance.curType == 6)
        {
            updateRoleIcon(transform.Find("role0"), GameData.instance.myPlayer.role, GameData.instance.myPlayer.getCurFightHeros());
            updateRoleIcon(transform.Find("role1"), GameData.instance.myPlayer.pkData1.challengPlayer.roleData, GameData.instance.myPlayer.pkData1.challengPlayer.heros);
            transform.Find("pvpObj").gameObject.SetActive(true);
        }

        // Cleared before scheduling, so a true value from a previous run does not carry over.
        isTnEnd = false;
        TimerUtil.instance.registRepeatFunc(endTn, tnTime, 1);
        TransformUtil.replayTween(transform.Find("log").gameObject);
    }

    private void endTn()
    {
        isTnEnd = true;
        MvcEventDispatcher.instance.dispatch(new EventBase("loading_bar_tn_end"));
    }

    /// <summary>
    /// Hero slots are children named with the hero prefix. Slot i shows hd[i]; slots past the end
    /// of the list or holding a null hero are hidden. For example, five slots and three heroes hide
    /// slots 3 and 4.
    /// </summary>
    private void updateRoleIcon(Transform tf, PlayerRoleData role, IList<HeroData> hd)
    {
        TransformUtil.replayTween(tf.gameObject);
        tf.Find("roleFight").GetComponent<UILabel>().text = role.fightPow + "";
        tf.Find("roleName").GetComponent<UILabel>().text = role.rName + "";
        IconMananger.instance.updatePlayerFaceIcon(tf.Find("roleIcon").GetComponent<UISprite>(), role.roleConfig.id);

        Transform[] hTfs = TransformUtil.getChildsByPreName(tf, "hero", 0);

        for (int i = 0; i < hTfs.Length; i++)
        {
            if (i >= hd.Count || hd[i] == null)
            {
                hTfs[i].gameObject.SetActive(false);
            }
            else
            {
                hTfs[i].gameObject.SetActive(true);
                HeroIcon icon = new HeroIcon(hTfs[i]);
                icon.updateByData(hd[i]);
                TransformUtil.replayTween(hTfs[i].gameObject);
            }
        }
    }
}
