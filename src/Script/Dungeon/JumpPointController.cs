/*
 * A jump point that polls every 0.5 s, while enabled, whether the player's hero is within about
 * 1.41 units. When it is, the point resets the boss life bar, invokes the callback set through
 * addCallBack and stops polling. Enabled points add themselves to the static JumpPointQueue.res
 * list and remove themselves on disable. getFirstJumpPoint therefore returns the earliest-enabled
 * point still active, or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class JumpPointController:MonoBehaviour
{
    /// <summary>
    /// Compared against squared distance, so 2 means a radius of sqrt(2) ≈ 1.41 units.
    /// </summary>
    private const float SQR_DISTANCE = 2;
    private Transform _player;
    private ParticleSystem _effect;
    private SimpleDelegate.VoidDelegate jumpCallBack;

    public JumpPointController()
    {
    }

    public void addCallBack(SimpleDelegate.VoidDelegate hitHandler)
    {
        jumpCallBack = hitHandler;
    }

    void OnEnable()
    {
        _effect = transform.GetChild(0).GetComponent<ParticleSystem>();
        if (_effect != null)
        {
            _effect.Play();
        }
        _player = getPlayer();
        TimerUtil.instance.registRepeatFunc(checkDistance, .5f, -1);
        JumpPointQueue.res.Add(this);
    }

    void OnDisable()
    {
        TimerUtil.instance.unregistRepeatFunc(checkDistance);
        JumpPointQueue.res.Remove(this);
    }
    

    private void checkDistance()
    {
        // The hero may not exist yet; the lookup is retried on the next tick.
        if (_player == null)
        {
            _player = getPlayer();
            return;
        }
        if ((transform.position - _player.position).sqrMagnitude < SQR_DISTANCE)
        {
            DungeonSceneMan.instance.fightUI.resetBossLifeBar();
            // The callback is invoked without a null check, so addCallBack must be called before
            // the player reaches the point.
            jumpCallBack();
            TimerUtil.instance.unregistRepeatFunc(checkDistance);
        }
    }

    private Transform getPlayer()
    {
        if(DungeonSceneMan.instance.curHeroAction==null)
                      return null;
        return DungeonSceneMan.instance.curHeroAction.transform;
    }
}
public class JumpPointQueue
{
    public JumpPointQueue()
    {
    }

    public static List<JumpPointController> res = new List<JumpPointController>();

    public static JumpPointController getFirstJumpPoint()
    {
        if (res.Count == 0)
        {
            return null;
        }
        return res[0];
    }
}
