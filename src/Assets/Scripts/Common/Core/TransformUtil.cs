/*
 * Transform helpers for the game's UI and scenes. They look up children by path, by name at any
 * depth, or by numbered names. They also destroy children, replay particles and tweens, turn and
 * aim, snap to the navmesh, and reparent UI. Particle timing uses TimerUtil, so it depends on
 * TimerUtil.update being called.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformUtil
{
    private static Transform _tmpTF;

    //用于计算位置的临时节点
    public static Transform tmpTF
    {
        get
        {
            // A destroyed node compares equal to null in Unity, so it is recreated here.
            if (_tmpTF == null)
            {
                _tmpTF = new GameObject("tmpTF").transform;
            }
            return _tmpTF;
        }
    }

    //取路径path上的组件, 没有该节点返回null
    public static T tryGetCompoent<T>(this Transform tf, string path)
    {
        // Transform.Find takes a relative path such as "a/b".
        Transform child = tf.Find(path);
        return child == null ? default(T) : child.GetComponent<T>();
    }

    public static GameObject tryGetCompoent(this Transform tf, string path)
    {
        Transform child = tf.Find(path);
        return child == null ? null : child.gameObject;
    }

    //按名字在所有子孙节点中查找(骨骼等)
    public static Transform GetTransform(Transform tf, string name)
    {
        // Depth-first search: a match deep under an earlier child wins over a later direct child.
        foreach (Transform child in tf)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform res = GetTransform(child, name);
            if (res != null)
            {
                return res;
            }
        }
        return null;
    }

    public static void destroyAllChild(this Transform tf)
    {
        // Detaching first empties the parent at once, because Object.Destroy takes effect at the
        // end of the frame. Going backwards means detaching never shifts a child that has not been
        // visited yet.
        for (int i = tf.childCount - 1; i >= 0; i--)
        {
            Transform child = tf.GetChild(i);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 取名为 前缀+序号 的子节点: 从startIdx开始序号连续的子节点; startIdx小于0时取名字以前缀开头的所有子节点
    /// </summary>
    public static Transform[] getChildsByPreName(this Transform parent, string preName, int startIdx = 0)
    {
        return getChildsByName(parent, preName, string.Empty, startIdx);
    }

    //所有子孙节点中名字以前缀开头的
    public static Transform[] getChildsByPreName(this Transform parent, string preName, bool includeInactive)
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform tf in parent.GetComponentsInChildren<Transform>(includeInactive))
        {
            // GetComponentsInChildren includes the parent itself, so it is excluded here. Matches
            // come from any depth.
            if (tf != parent && tf.name.StartsWith(preName))
            {
                list.Add(tf);
            }
        }
        return list.ToArray();
    }

    public static T[] getChildComponentByPreName<T>(this Transform parent, string preName, int startIdx = 0)
    {
        return getComponents<T>(getChildsByName(parent, preName, string.Empty, startIdx));
    }

    public static T[] getChildComponentByPreName<T>(this Transform parent, string preName, bool includeInactive)
    {
        List<T> list = new List<T>();
        foreach (Transform tf in getChildsByPreName(parent, preName, includeInactive))
        {
            // GetComponents skips nodes without T, so the result can be shorter than the list of
            // matching nodes.
            list.AddRange(tf.GetComponents<T>());   //只取带有该组件的（如 upStarExpBar 不是升星材料按钮）
        }
        return list.ToArray();
    }

    //名为 前缀+序号+后缀 的子节点
    public static T[] getChildComponentByPreName<T>(this Transform parent, string preName, string postName, int startIdx)
    {
        return getComponents<T>(getChildsByName(parent, preName, postName, startIdx));
    }

    private static Transform[] getChildsByName(Transform parent, string preName, string postName, int startIdx)
    {
        List<Transform> list = new List<Transform>();
        // Only direct children are checked, in hierarchy order, and postName is ignored.
        if (startIdx < 0)
        {
            foreach (Transform tf in parent)
            {
                if (tf.name.StartsWith(preName))
                {
                    list.Add(tf);
                }
            }
            return list.ToArray();
        }
        // Stops at the first missing number. With "item", startIdx 0, and children item0, item1
        // and item3, it returns only item0 and item1.
        for (int i = startIdx; ; i++)
        {
            Transform tf = getChild(parent, preName + i + postName);
            if (tf == null)
            {
                return list.ToArray();
            }
            list.Add(tf);
        }
    }

    //只找已有的子节点
    private static Transform getChild(Transform parent, string name)
    {
        foreach (Transform tf in parent)
        {
            if (tf.name == name)
            {
                return tf;
            }
        }
        return null;
    }

    private static T[] getComponents<T>(Transform[] tfs)
    {
        T[] res = new T[tfs.Length];
        for (int i = 0; i < tfs.Length; i++)
        {
            // A node without T gives null or default, so the results stay aligned with the nodes.
            res[i] = tfs[i].GetComponent<T>();
        }
        return res;
    }

    public static T[] getComponentInChildren<T>(Transform tf)
    {
        // Includes inactive descendants and tf itself.
        return tf.GetComponentsInChildren<T>(true);
    }

    public static T getComponentInChild<T>(Transform tf)
    {
        // Unity checks tf itself first and, by default, skips inactive children.
        return tf.GetComponentInChildren<T>();
    }

    /// <summary>
    /// 播放特效time秒后隐藏并回调, time小于0时不隐藏
    /// </summary>
    public static void playParticle(GameObject effect, float time, SimpleDelegate.VoidDelegate callBack = null)
    {
        // Turning the effect off and on again restarts it even if it is already showing.
        NGUITools.SetActive(effect, false);
        NGUITools.SetActive(effect, true);
        if (time < 0)
        {
            return;
        }
        // end is declared first so the anonymous method can refer to itself when unregistering.
        SimpleDelegate.VoidDelegate end = null;
        end = delegate()
        {
            TimerUtil.instance.unregistRepeatFunc(end);
            NGUITools.SetActive(effect, false);
            if (callBack != null)
            {
                callBack();
            }
        };
        // Count 1 makes the timer fire once, time seconds from now.
        TimerUtil.instance.registRepeatFunc(end, time, 1);
    }

    public static void replayTween(GameObject obj)
    {
        NGUITools.SetActive(obj, true);
        foreach (UITweener tween in obj.GetComponentsInChildren<UITweener>(true))
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }

    //重播Tween, 最长的Tween结束后隐藏
    public static void replayTweenThenUnActive(GameObject obj)
    {
        replayTween(obj);
        UITweener longest = null;
        foreach (UITweener tween in obj.GetComponentsInChildren<UITweener>(true))
        {
            // Compares duration only, and the first of any equal longest tweens is kept.
            if (longest == null || tween.duration > longest.duration)
            {
                longest = tween;
            }
        }
        if (longest != null)
        {
            // The third argument makes the callback one-shot, so replaying again adds a new one
            // instead of stacking.
            EventDelegate.Add(longest.onFinished, delegate() { NGUITools.SetActive(obj, false); }, true);
        }
    }

    //转到目标点方向(水平)
    public static void rotateTo(Transform tf, Vector3 target)
    {
        // Flattening the target to the node's own height means LookAt only turns around the
        // vertical axis.
        target.y = tf.position.y;
        tf.LookAt(target);
    }

    //第dir个方向, 0为正前方, 每个方向逆时针转45度
    public static Vector3 getDir(Transform tf, int dir)
    {
        // For example, dir 2 rotates forward by -90 degrees around up, which points to the node's
        // left. dir 8 comes back to forward.
        return Quaternion.AngleAxis(-45f * dir, Vector3.up) * tf.forward;
    }

    //最近的寻路网格上的点
    public static Vector3 getNearMeshPos(Vector3 pos)
    {
        NavMeshHit hit;
        // Searches within 100 units on all areas (mask -1). If nothing is found, the input
        // position is returned unchanged.
        if (NavMesh.SamplePosition(pos, out hit, 100f, -1))
        {
            return hit.position;
        }
        return pos;
    }

    //换UI父节点, 保持本地位置和缩放
    public static void changeUIParent(Transform tf, Transform parent)
    {
        Vector3 pos = tf.localPosition;
        Vector3 scale = tf.localScale;
        // Setting parent keeps the world position, so the old local position and scale are
        // restored afterwards.
        tf.parent = parent;
        tf.localPosition = pos;
        tf.localScale = scale;
    }

    public static Vector3 float3toVector3(float[] arr)
    {
        // Needs at least three elements; any extras are ignored.
        return new Vector3(arr[0], arr[1], arr[2]);
    }
}
