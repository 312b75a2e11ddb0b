/*
 * Tracks one player's daily task and works out completion and visibility from its DailyTaskConfig.
 * target[0] picks the task kind, target[1] is the goal count, and for Energy tasks targetP2 holds
 * a start and end hour that are compared with the server time's hour. The constructor and the
 * isFinish setter write _isFinish, but the isFinish getter recomputes its answer from config and
 * progress instead of reading it.
 */
using System.Collections.Generic;

public class PlayerDailyTaskData
{
  private DailyTaskConfig _config;
  private bool _isGotReward;
  private int _curProgress;
  private bool _isFinish;

  public PlayerDailyTaskData(DailyTaskConfig pConfig, int progress, bool pIsGot, bool pisFinish, int state)
  {
    this._config = pConfig;
    this._isGotReward = pIsGot;
    this._curProgress = progress;
    this._isFinish = pisFinish;
    this.state = state;
  }

  public DailyTaskConfig config
  {
    get
    {
      return this._config;
    }
  }

  public bool isGotReward
  {
    get
    {
      return this._isGotReward;
    }
    set
    {
      this._isGotReward = value;
    }
  }

  public int curProgress
  {
    get
    {
      return this._curProgress;
    }
    set
    {
      this._curProgress = value;
    }
  }

  public int state { get; set; }

  public bool isFinish
  {
    get
    {
      DailyTaskTargetType dailyTaskTargetType = (DailyTaskTargetType) this._config.target[0];
      if (dailyTaskTargetType == DailyTaskTargetType.Energy)
      {
        int hour = GameData.instance.serverTime.Hour;
        // The window is half-open: with targetP2 {12, 14}, hours 12 and 13 give true and hour 14
        // gives false.
        if (hour >= this._config.targetP2[0] && hour < this._config.targetP2[1])
          return true;
        return false;
      }
      if (dailyTaskTargetType == DailyTaskTargetType.MonthCard)
        return this._curProgress > 0;
      return this._curProgress >= this._config.target[1];
    }
    set
    {
      this._isFinish = value;
    }
  }

  public bool shouldShow
  {
    get
    {
      DailyTaskTargetType dailyTaskTargetType = (DailyTaskTargetType) this._config.target[0];
      if (dailyTaskTargetType == DailyTaskTargetType.MonthCard)
        return true;
      if (dailyTaskTargetType == DailyTaskTargetType.Energy)
      {
        // Hidden once the reward is taken or the window's end hour has been reached.
        if (this._isGotReward || GameData.instance.serverTime.Hour >= this._config.targetP2[1])
          return false;
        PlayerDailyTaskData playerDailyTaskData = null;
        using (List<PlayerDailyTaskData>.Enumerator enumerator = GameData.instance.myPlayer.dailyTask.getAllTask().GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            PlayerDailyTaskData current = enumerator.Current;
            // Picks, among other tasks with kind code 9 and an earlier start hour, the one with
            // the latest start, which is the window just before this one.
            if (current.config.target[0] == 9 && current.config.id != this._config.id && current.config.targetP2[0] < this._config.targetP2[0])
            {
              if (playerDailyTaskData == null)
                playerDailyTaskData = current;
              else if (current.config.targetP2[0] > playerDailyTaskData.config.targetP2[0])
                playerDailyTaskData = current;
            }
          }
        }
        // While that earlier task still shows, this one stays hidden, and the recursive call walks
        // back through all earlier windows.
        if (playerDailyTaskData != null && playerDailyTaskData.shouldShow)
          return false;
        return true;
      }
      return !this._isGotReward;
    }
  }
}
