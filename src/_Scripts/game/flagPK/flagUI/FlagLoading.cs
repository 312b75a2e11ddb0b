/*
 * Runs the loading screen for a flag match. updateUI restarts the progress-bar tween and fills one
 * role slot per entry in PvPFlagController.instance._playerDatas. It then clears PKLoading.isTnEnd
 * and registers endTn with TimerUtil using tnTime; endTn sets the flag back and dispatches
 * "loading_bar_tn_end".
 */
using UnityEngine;

public class FlagLoading : MonoBehaviour
{
	private UITweener _bar;

	public float tnTime = 2f;

	public void updateUI()
	{
		// The first call puts the panel on sort layer 7 and caches the bar tween, and later calls
		// reuse it.
		if (_bar == null)
		{
			UISortManager.instance.addPanelToLayer(base.gameObject.GetComponent<UIPanel>(), 7);
			_bar = base.transform.Find("bar").GetComponent<TweenProgressBar>();
		}
		_bar.ResetToBeginning();
		_bar.Play();
		Transform[] childsByPreName = TransformUtil.getChildsByPreName(base.transform, "role");
		// There must be at least as many "role" children as player entries, or the indexing
		// throws.
		for (int i = 0; i < PvPFlagController.instance._playerDatas.Count; i++)
		{
			updateRoleIcon(childsByPreName[i], PvPFlagController.instance._playerDatas[i]);
		}
		PKLoading.isTnEnd = false;
		TimerUtil.instance.registRepeatFunc(endTn, tnTime, 1);
		TransformUtil.replayTween(base.transform.Find("log").gameObject);
	}

	private void endTn()
	{
		PKLoading.isTnEnd = true;
		MvcEventDispatcher.instance.dispatch(new EventBase("loading_bar_tn_end"));
	}

	private void updateRoleIcon(Transform tf, PlayerRoleData role)
	{
		// A null entry hides its slot.
		if (role == null)
		{
			tf.gameObject.SetActive(false);
			return;
		}
		tf.gameObject.SetActive(true);
		TransformUtil.replayTween(tf.gameObject);
		tf.Find("roleFight").GetComponent<UILabel>().text = role.fightPow.ToString();
		tf.Find("roleName").GetComponent<UILabel>().text = role.rName + string.Empty;
		IconMananger.instance.updatePlayerFaceIcon(tf.Find("roleIcon").GetComponent<UISprite>(), role.roleConfig.id);
	}
}
