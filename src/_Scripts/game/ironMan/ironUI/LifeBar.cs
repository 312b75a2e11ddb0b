/*
 * Drives a boss health bar built on an NGUI progress bar, split into sectorNum stacked layers.
 * start subscribes to dispatcher events and stop unsubscribes, so they must be paired. Events pick
 * the boss, show or hide the bar, refresh the score and play a warning. update is polled each
 * frame and reads hp from whichever action type the boss is.
 */
using UnityEngine;

public class LifeBar
{
	private MonoBehaviour _boss;

	private Transform _tranform;

	private UIProgressBar _progressBar;

	public int sectorNum = 4;

	private bool _isShowing;

	private bool _hasShowBoss;

	private Transform _scoreObj;

	private UILabel _scoreTxt;

	private UILabel _name;

	private UILabel _level;

	private GameObject _tip;

	/// <summary>
	/// Layer sprites taken from children whose names start with "bar"; sectors reuse them in a
	/// cycle.
	/// </summary>
	private UISprite[] _bars;

	private UILabel _sectorText;

	/// <summary>
	/// Sector currently drawn; reset sets it to 0, which differs from any clamped value, so the
	/// next update redraws the layers.
	/// </summary>
	private int _sectorLeft;

	public LifeBar(Transform tf)
	{
		_tranform = tf;
		_progressBar = tf.GetComponent<UIProgressBar>();
		_name = tf.Find("name").GetComponent<UILabel>();
		_level = tf.Find("lv").GetComponent<UILabel>();
		_tip = tf.parent.Find("tipObj/tip0").gameObject;
		_scoreObj = tf.Find("scoreObj");
		_scoreTxt = _scoreObj.Find("score").GetComponent<UILabel>();
		_tranform.gameObject.SetActive(false);
		_bars = TransformUtil.getChildComponentByPreName<UISprite>(_tranform, "bar");
		_sectorText = tf.Find("sector").GetComponent<UILabel>();
	}

	public void reset()
	{
		_hasShowBoss = false;
		_boss = null;
		_scoreTxt.text = "0";
		_sectorLeft = 0;
		UISprite[] bars = _bars;
		foreach (UISprite uISprite in bars)
		{
			uISprite.fillAmount = 1f;
		}
	}

	public void start()
	{
		_isShowing = true;
		_tip.gameObject.SetActive(false);
		// Shows the bar only if a boss was found since the last reset, for example by
		// searchForBoss.
		_tranform.gameObject.SetActive(_hasShowBoss);
		MvcEventDispatcher.instance.addEventListener("enemy_target_find", showHandler);
		MvcEventDispatcher.instance.addEventListener("boss_prepare_appear", prepareBossHandler);
		MvcEventDispatcher.instance.addEventListener("enemy_died", hideHandler);
		MvcEventDispatcher.instance.addEventListener("enemy_hurt", hurtHandler);
		chooseBarBySector(sectorNum);
		_sectorLeft = sectorNum;
	}

	//开始时场上已有的boss
	public void searchForBoss()
	{
		// Only the first living boss in the enemy team is shown; the loop returns after it.
		foreach (MonAction mon in DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].mons)
		{
			if (mon.isBoss && mon.hp > 0)
			{
				showBossTip(mon);
				return;
			}
		}
	}

	public void update()
	{
		// Stays idle while stopped, while hidden (for example after a building death), or with no
		// boss.
		if (!_isShowing || !_tranform.gameObject.activeSelf || !(_boss != null))
		{
			return;
		}
		if (_boss is MonAction)
		{
			if ((bool)_level)
			{
				_level.text = (_boss as MonAction).lv.ToString();
			}
			if ((bool)_name)
			{
				_name.text = (_boss as MonAction).name;
			}
			updateProgressBar((_boss as MonAction).hp, (_boss as MonAction).hpMax);
		}
		if (_boss is HeroAction)
		{
			if ((bool)_level)
			{
				_level.text = (_boss as HeroAction).lv.ToString();
			}
			if ((bool)_name)
			{
				_name.text = (_boss as HeroAction).heroData.config.name;
			}
			updateProgressBar((_boss as HeroAction).hp, (_boss as HeroAction).hpMax);
		}
		if (_boss is BuildingAction)
		{
			if ((bool)_level)
			{
				_level.text = (_boss as BuildingAction).lv.ToString();
			}
			if ((bool)_name)
			{
				_name.text = (_boss as BuildingAction).buildingName;
			}
			updateProgressBar((_boss as BuildingAction).hp, (_boss as BuildingAction).maxHp);
		}
	}

	private void updateProgressBar(int hp, int hpMax)
	{
		if (_progressBar == null)
		{
			return;
		}
		// Splits hpMax into equal sectors and shows the progress inside the current one. Example
		// with hpMax 1000 and sectorNum 4: num is 250; hp 600 gives ceil(2.4) = 3 sectors and
		// value 99/250 = 0.396; hp 750 gives 3 and 249/250. hpMax must be at least sectorNum, or
		// num is 0 and the modulo throws.
		int num = hpMax / sectorNum;
		int num2 = Mathf.CeilToInt((float)hp / (float)num);
		// Keeps the "X" count between 1 and sectorNum even at 0 hp or above hpMax.
		num2 = Mathf.Clamp(num2, 1, sectorNum);
		if (num2 != _sectorLeft)
		{
			_sectorLeft = num2;
			chooseBarBySector(_sectorLeft);
		}
		_sectorText.text = "X" + _sectorLeft;
		_progressBar.value = (float)((hp - 1) % num) / (float)num;
	}

	private void chooseBarBySector(int sector)
	{
		UISprite[] bars = _bars;
		foreach (UISprite uISprite in bars)
		{
			NGUITools.SetActive(uISprite.gameObject, false);
		}
		if (sector != 0)
		{
			// Example with 3 bars and sector 4: bar 1 is the live layer and bar 0, full, sits
			// behind it as the next sector.
			int num = sector % _bars.Length;
			int num2 = (sector - 1) % _bars.Length;
			NGUITools.SetActive(_bars[num].gameObject, true);
			_progressBar.foregroundWidget = _bars[num];
			_bars[num2].fillAmount = 1f;
			// Swaps depths so the live layer always draws above the one behind it.
			if (_bars[num2].depth > _bars[num].depth)
			{
				int depth = _bars[num2].depth;
				_bars[num2].depth = _bars[num].depth;
				_bars[num].depth = depth;
			}
			// On the last sector nothing is shown behind the live layer.
			if (sector > 1)
			{
				NGUITools.SetActive(_bars[num2].gameObject, true);
			}
		}
	}

	public void stop()
	{
		_isShowing = false;
		MvcEventDispatcher.instance.removeEventListener("enemy_target_find", showHandler);
		MvcEventDispatcher.instance.removeEventListener("boss_prepare_appear", prepareBossHandler);
		MvcEventDispatcher.instance.removeEventListener("enemy_died", hideHandler);
		MvcEventDispatcher.instance.removeEventListener("enemy_hurt", hurtHandler);
		_tranform.gameObject.SetActive(false);
	}

	private void hurtHandler(EventBase e)
	{
		// The score is refreshed on every enemy_hurt event, whichever enemy was hit.
		_scoreTxt.text = DungeonSceneMan.instance.dungeonControl.ironDungeonController.getScore().ToString();
	}

	private void prepareBossHandler(EventBase e)
	{
		// The warning tip and sound play only outside iron mode.
		if (!DungeonSceneMan.instance.dungeonControl.isInIronMode)
		{
			TransformUtil.replayTweenThenUnActive(_tip);
			SoundController.instance.playUI("sound_warning");
		}
	}

	private void showHandler(EventBase e)
	{
		EventSimpleParam eventSimpleParam = e as EventSimpleParam;
		object obj = eventSimpleParam.objParams;
		if (obj == null)
		{
			// Falls back to the "action" entry when the event has no direct object.
			obj = eventSimpleParam.dObjParams["action"];
		}
		if (obj is MonAction)
		{
			MonAction monAction = obj as MonAction;
			if (monAction != null && monAction.isBoss)
			{
				showBossTip(monAction);
			}
		}
		if (obj is HeroAction)
		{
			HeroAction heroAction = obj as HeroAction;
			if (heroAction.heroData == null)
			{
				return;
			}
			// A hero only counts as boss if it is on the enemy team, guide 1 is not running and
			// curType is not 12.
			if (heroAction != null && heroAction.teamid == DungeonSceneMan.instance.enemyTeamID && !GuidControl.instance.isRunning(1) && DungeonSceneMan.instance.curType != 12 && heroAction.isBoss)
			{
				showBossTip(heroAction);
			}
		}
	}

	private void showBossTip(MonoBehaviour mon)
	{
		_boss = mon;
		_hasShowBoss = true;
		_tranform.gameObject.SetActive(true);
		SoundController.instance.stopBGPlay();
		// Boss music starts later through the timer, after the background music is stopped.
		TimerUtil.instance.registRepeatFunc(changeSound, 1f, 1);
	}

	private void changeSound()
	{
		SoundController.instance.playBG("sound_bossfright", true);
	}

	private void hideHandler(EventBase e)
	{
		EventSimpleParam eventSimpleParam = e as EventSimpleParam;
		if (eventSimpleParam.objParams is MonAction)
		{
			MonAction monAction = eventSimpleParam.objParams as MonAction;
			if (monAction != null && monAction.isBoss)
			{
				_boss = null;
				_tranform.gameObject.SetActive(false);
			}
		}
		if (eventSimpleParam.objParams is HeroAction)
		{
			HeroAction heroAction = eventSimpleParam.objParams as HeroAction;
			if (heroAction != null && heroAction.teamid == DungeonSceneMan.instance.enemyTeamID && heroAction.isBoss)
			{
				_boss = null;
				_tranform.gameObject.SetActive(false);
			}
		}
		if (eventSimpleParam.objParams is BuildingAction)
		{
			// Any building death hides the bar but keeps _boss, so update stops until showBossTip
			// runs again.
			_tranform.gameObject.SetActive(false);
		}
	}

	public void setShowScore(bool isShow)
	{
		// In score mode the score replaces the name and level, and the score restarts at "0".
		NGUITools.SetActive(_level.gameObject, !isShow);
		NGUITools.SetActive(_name.gameObject, !isShow);
		_scoreObj.gameObject.SetActive(isShow);
		_scoreTxt.text = "0";
	}
}
