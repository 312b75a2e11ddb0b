/*
 * Runs the timed iron dungeon. init(id) loads the settings, prepares the scene drop controller and
 * gives the win processor the dungeon id with type 9. Between start() and stop() it listens for
 * "hero_died", flagging only the player's current hero, and "enemy_hurt", adding each hit's damage
 * to the score. update() advances the elapsed time, the drops and the win processor, and refreshes
 * the remaining-time label. The score then picks the reward tier in getRewardID.
 */
using UnityEngine;

public class IronDungeonController
{
    public const float MAX_TIME = 60.0f;
    private float _passTime;
    private bool _isRunning;
    private bool _isHeroDied;
    private int _score;
    private IronDungeonSettingConfig _setting;
    private float _usedTime;
    private IronDungeonSceneDropController _dropController = new IronDungeonSceneDropController();
    private WinResultProcessor _winProcessor=new WinResultProcessor();

    public IronDungeonController()
    {
    }

    public WinResultProcessor winProcessor
    {
        get { return _winProcessor; }
    }

    public void init(int id)
    {
        _setting = GameData.instance.configData.getIronDungeonSettingByID(id);
        _dropController.init(id);
        _winProcessor.setDungeonIDAndType(_setting.dunID,9,null);
    }

    /// <summary>
    /// Without loaded settings, the life bar uses a single section.
    /// </summary>
    public int getLifeBarSection()
    {
        if (_setting == null)
        {
            return 1;    
        }
        return _setting.hpBarSection;
    }

    public IronDungeonSceneDropController dropController
    {
        get { return _dropController; }
    }


    public void finishHandler()
    {
        _winProcessor.dungeonFinishHandler(FightResultState.TimeEnd);
    }

    public bool isHeroDied
    {
        get { return _isHeroDied; }
    }

    public void start()
    {
        _isRunning = true;
        MvcEventDispatcher.instance.addEventListener("hero_died", heroDieHandler, false);
        MvcEventDispatcher.instance.addEventListener("enemy_hurt",enemyHurtHandler, false);

        _dropController.start();
        _winProcessor.start(9);
    }

    public void stop()
    {
        _isRunning = false;
        MvcEventDispatcher.instance.removeEventListener("hero_died", heroDieHandler);
        MvcEventDispatcher.instance.removeEventListener("enemy_hurt",enemyHurtHandler);
        _dropController.stop();
        _winProcessor.stop();
    }

    private void heroDieHandler(EventBase e)
    {
        EventSimpleParam evt=e as EventSimpleParam;
        HeroAction  act= evt.objParams as HeroAction;
        if (act == DungeonSceneMan.instance.curHeroAction)
        {
            _isHeroDied = true;
        }
    }

    private void enemyHurtHandler(EventBase e)
    {
        EventSimpleParam evt=e as EventSimpleParam;
        DynamicObj attackAct= evt.dObjParams;
        // The hit's "hurt" value is cast to int and added to the score.
        int hurt = (int)attackAct["hurt"];
        addScore(hurt);
    }

    public void reset()
    {
        // Elapsed time is copied first so that getUsedTime reports the finished run after the
        // clock is zeroed.
        _usedTime = _passTime;
        _passTime = 0;
        _isHeroDied = false;
        _score = 0;
        _winProcessor.reset();
    }

    public void update(float t)
    {
        if (!_isRunning)
        {
            return;
        }
        _passTime += t;
        _dropController.update(t);
        
        updateTime();
        _winProcessor.update(t);
    }

    public void updateTime()
    {
        DungeonSceneMan.instance.fightUI.remainTime.text = getRemainTime();
    }

    /// <summary>
    /// True once elapsed time strictly exceeds MAX_TIME (60 s).
    /// </summary>
    public bool isTimeOver()
    {
        return _passTime > MAX_TIME;
    }

    public void addScore(int score)
    {
        _score += score;
    }

    public int getScore()
    {
        return _score;
    }

    public int getRewardID()
    {
        var rewards = _setting.reward;
        for (int i = 0; i < rewards.Length; i++)
        {
            var reward = GameData.instance.configData.getIronRewardByID(rewards[i]);
            var range = reward.scoreRange;
            // Bounds are exclusive: with scoreRange {100, 200}, scores 101–199 match but 100 and
            // 200 do not. The first match in config order wins, and 0 is returned if none match.
            if (_score > range[0] && _score < range[1])
            {
                return rewards[i];
            }
        }
        return 0;
    }

    public string getRemainTime()
    {
        // Remaining seconds are truncated to an int and shown as mm:ss; e.g. 15.7 s elapsed gives
        // (int)44.3 = 44, shown as "00:44".
        return string.Format("{0:00}:{1:00}", ((int)(MAX_TIME - _passTime)) / 60,
            ((int)(MAX_TIME - _passTime)) % 60);
    }

    public string getUsedTime()
    {
        return string.Format("{0:00}:{1:00}", ((int)_usedTime) / 60,
            ((int)_usedTime) % 60);
    }
}
