/*
 * Shows a row of hero models on the UI3D layer and keeps replaying their show animation. The
 * constructor takes the children whose names begin with heroModle as slots. updateByData empties
 * each slot's modlePos child and starts one asynchronous load per hero, and loadedModle places
 * each loaded model into the slot matching its load index. update has to be called every frame.
 * Near the end of the show clip it moves an animator to state 1, and it sets state 6 again after
 * an animator's timer passes REPLAY_TIME seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiHeroModel
{
    private const float REPLAY_TIME = 10f;
    private Transform[] _modelPoses;
    private Transform _transform;
    private List<Animator> _animators = new List<Animator>();
    private List<float> _updateTimes = new List<float>();

    public MultiHeroModel( Transform tf)
    {
        init(tf);
    }

    private void init(Transform tf)
    {
        _transform = tf;
        _modelPoses = TransformUtil.getChildsByPreName(_transform,"heroModle");
    }

    public void resetCamera(bool active)
    {
        // The transform check works because Unity objects compare false once destroyed; activating
        // also reapplies the UI3D layer to the whole hierarchy.
        if (_transform)
        {
            NGUITools.SetActive(_transform.gameObject, active);
            if (active)
            {
                setLayer();
            }            
        }
    }

    public void updateByData(HeroData[] data)
    {
        // The list is refilled by loadedModle as each load finishes, so animator order follows
        // load completion, not slot order.
        _animators.Clear();
        for (int i = 0; i < _modelPoses.Length; i++)
        {
            TransformUtil.destroyAllChild(_modelPoses[i].Find("modlePos"));
        }
        for (int i = 0; i < data.Length; i++)
        {
            // The loop index travels as the load's user data, so hero i is placed in slot i
            // whenever its load completes.
            ResManager.instance.load("model_hero_" + data[i].config.model, loadedModle, i);
        }
    }

    private void loadedModle(object res, object index)
    {
        int i = ConvertTry.toInt32(index);
        GameObject model = NGUITools.AddChild(_modelPoses[i].Find("modlePos").gameObject, res as GameObject);
        model.transform.localPosition = Vector3.zero;
        // Each model is reset to the slot origin, scaled by 360 and turned 180 degrees about Y,
        // then moved with all its children onto the UI3D layer.
        model.transform.localScale = new Vector3(360f, 360f, 360f);
        model.transform.eulerAngles = new Vector3(0f, 180f, 0f);
        NGUITools.SetLayer(model, LayerMask.NameToLayer("UI3D"));
        Animator ani = model.GetComponent<Animator>();
        // State 6 is the value playShowMotion sets, so every new model starts with the show
        // motion, and its timer entry starts at 0.
        ani.SetInteger("state", 6);
        _animators.Add(ani);
        _updateTimes.Add(0);
    }

    private void setLayer()
    {
        if (_transform) {
            NGUITools.SetLayer(_transform.gameObject, LayerMask.NameToLayer("UI3D"));
        }
    }
    public void show()
    {
        _transform.gameObject.SetActive(true);
        resetCamera(true);
    }

    public void hide()
    {
        _transform.gameObject.SetActive(false);
        resetCamera(false);
    }

    public void update()
    {
        for (int i = 0; i < _animators.Count; i++)
        {
            if (_animators[i] != null)
            {
                AnimatorStateInfo cur = _animators[i].GetCurrentAnimatorStateInfo(0);
                // Once 90% of the current clip's normalized time has passed, an animator in the
                // show state is switched to state 1, and its timer is not advanced that frame.
                if (cur.normalizedTime >= 0.9f) 
                {
                    AnimatorStateInfo next = _animators[i].GetCurrentAnimatorStateInfo(0);
                    if (next.IsName("show"))
                    {
                        _animators[i].SetInteger("state", 1);
                        continue;
                    }
                }
                // Timers grow by frame time; past REPLAY_TIME (10s) the timer resets to 0 and
                // state 6 is set again, about every 600 frames at 60 fps.
                _updateTimes[i] += Time.deltaTime;
                if (_updateTimes[i] > REPLAY_TIME)
                {
                    _updateTimes[i] = 0;
                    playShowMotion(_animators[i]);
                }
            }
        }
    }

    public void playShowMotion(Animator ani)
    {
        ani.SetInteger("state", 6);
    }

}
