/*
 * Plays a looping list of action codes on the ActionBase of the same object, one code every
 * STEP_TIME seconds; init sets the list and must run first.
 */
using UnityEngine;

//怪物按配置的动作序列行动: 0待机 1攻击 2闪避, 每个动作持续 STEP_TIME 秒; 暂停时或还没有目标时(出生待机, 不仇恨的怪)不行动
public class ActionSequenceController : MonoBehaviour
{
    public const float STEP_TIME = 2f;

    private int[] _actions;
    private int _idx;
    private float _nextTime;
    private ActionBase _action;

    public void init(int[] actions)
    {
        _actions = actions;
        _idx = 0;
        _nextTime = 0;
        _action = GetComponent<ActionBase>();
    }

    void Update()
    {
        // _nextTime starts at 0, so the first code runs on the first allowed frame; a blocked
        // frame leaves _idx unchanged, so the sequence resumes where it stopped.
        if (_actions == null || _actions.Length == 0 || Time.time < _nextTime || !_action.isRunning || _action.getTargetEnemy() == null)
        {
            return;
        }
        _nextTime = Time.time + STEP_TIME;
        switch (_actions[_idx])
        {
            case 1:
                _action.forceAttack(STEP_TIME);
                break;
            case 2:
                _action.forceDodge(STEP_TIME);
                break;
            // Any code other than 1 or 2 idles.
            default:
                _action.forceIdle(STEP_TIME);
                break;
        }
        _idx = (_idx + 1) % _actions.Length;
    }
}
