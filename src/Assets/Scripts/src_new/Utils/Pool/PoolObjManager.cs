/*
 * Keeps two static object pools: one keyed by name for any object, and one keyed by prefab for
 * GameObjects, where a PoolObjKey component tags each instance with its prefab. Objects are
 * deactivated when recycled and, when handed out again, are reactivated and sent a reset message.
 * update accumulates Time.deltaTime, so it has to run once per frame. It samples each prefab
 * pool's lowest size every second, and every 30 seconds it destroys that many idle instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolObjKey : MonoBehaviour {
    public object poolKey;
    public PoolObjKey() { }
}

/// <summary>
/// 对象池管理
/// 为了避免对象回收池被恶意填满导致占用内存太大，定期缩减stack，取出变化最小值，并散差距太大的对象
/// </summary>
public class PoolObjManager {
    private const string METHOD_RESET = "reset";
    static Dictionary<string, Stack<object>> _pool = new Dictionary<string, Stack<object>>();
    static Dictionary<object, Stack<GameObject>> _gameObjPool = new Dictionary<object, Stack<GameObject>>();
    /// <summary>
    /// Lowest stack size seen for each prefab key since the last trim; int.MaxValue means no sample
    /// has been taken yet.
    /// </summary>
    static Dictionary<object, int> _stackMinCount = new Dictionary<object, int>();
    static List<object> _gameObjKeys = new List<object>();
    private static float UPDATE_NUM_TIME = 1f;
    private static float _updateNumTime = 0f;
    private static float RESIZE_STACK_TIME = 30f;
    private static float _resizeStackTime = 0f;

    public static void update() {
        _updateNumTime += Time.deltaTime;
        _resizeStackTime += Time.deltaTime;

        // One sample per second; the minimum over the window is the number of instances that were
        // never taken out.
        if (_updateNumTime > UPDATE_NUM_TIME) {
            _updateNumTime = 0;
            foreach (object key in _gameObjKeys) {
                int num = _gameObjPool[key].Count;
                if (num < _stackMinCount[key]) {
                    _stackMinCount[key] = num;
                }
            }
        }

        if (_resizeStackTime > RESIZE_STACK_TIME) {
            _resizeStackTime = 0;
            foreach (object key in _gameObjKeys) {
                int num = _stackMinCount[key];
                if (num == int.MaxValue) {
                    break;
                }
                Stack<GameObject> stack = _gameObjPool[key];
                // Destroys up to the recorded minimum, e.g. a pool that never fell below 4 loses 4
                // instances, and then sampling restarts from int.MaxValue.
                while (num > 0 && stack.Count > 0) {
                    Object.Destroy(stack.Pop());
                    num--;
                }
                _stackMinCount[key] = int.MaxValue;
            }
        }
    }

    /**
	 * 对象回收
	 * */
    public static void recycle(object obj, string poolName) {
        Stack<object> stack;
        _pool.TryGetValue(poolName, out stack);
        if (stack == null) {
            stack = new Stack<object>();
            _pool[poolName] = stack;
        }
        if (obj is GameObject) {
            (obj as GameObject).SetActive(false);
        }

        stack.Push(obj);
    }

    public static void recycleGameObj(GameObject gameObj, object poolKey = null) {
        Stack<GameObject> stack;
        if (poolKey == null) {
            PoolObjKey objKey = gameObj.GetComponent<PoolObjKey>();
            // An object that getGameObj did not create has no pool key, so it is left active and
            // is not pooled.
            if (objKey == null) {
                Debug.LogWarning("can not get pool key, do you use getGameObj creat this obj ? name:" + gameObj.name);
                return;
            }
            poolKey = objKey.poolKey;
        }
        _gameObjPool.TryGetValue(poolKey, out stack);
        if (stack == null) {
            stack = new Stack<GameObject>();
            _gameObjPool[poolKey] = stack;
            // A new pool's minimum starts at 1, so at most one instance is trimmed at the first
            // resize unless the pool empties first.
            _stackMinCount[poolKey] = 1;
            _gameObjKeys.Add(poolKey);
        }

        gameObj.SetActive(false);
        stack.Push(gameObj);
    }

    /**
	 * 对象获取
	 * */
    public static object getObj(string poolName, GameObject prefab = null) {
        Stack<object> stack;
        _pool.TryGetValue(poolName, out stack);

        object obj = null;
        if (stack != null && stack.Count > 0) {
            obj = stack.Pop();
        }

        // An empty pool falls back to instantiating prefab; a reused object instead gets
        // IRset.reset or the reset message.
        if (obj == null) {
            obj = Object.Instantiate(prefab);
            return obj;
        } else {
            if (obj is IRset) {
                (obj as IRset).reset();
            }
            if (obj is GameObject) {
                resetGameObj(obj as GameObject);
            }
            return obj;
        }
    }

    public static GameObject getGameObj(Object prefab, GameObject nguiParent = null) {
        Stack<GameObject> stack;
        _gameObjPool.TryGetValue(prefab, out stack);
        GameObject gameObj= null;
        if (stack != null) {
            // Unity reports destroyed objects as null, so destroyed entries are popped and skipped
            // until a live instance is found or the stack is empty.
            while (gameObj == null && stack.Count > 0) {
                gameObj = stack.Pop();
            }
        }

        if (gameObj == null) {
           
            if (nguiParent == null) {
                gameObj = Object.Instantiate(prefab) as GameObject;
            } else {
                gameObj = NGUITools.AddChild(nguiParent,(prefab as GameObject));
            }

            if (gameObj.GetComponent<PoolObjKey>() != null) {
                Debug.LogWarning("prefab can not contain PoolObjKey", prefab);
            }

            // Tagging the new instance with its prefab lets recycleGameObj find this pool without
            // a key argument.
            if (gameObj.GetComponent<PoolObjKey>() == null) {
                gameObj.AddComponent<PoolObjKey>().poolKey = prefab;
            } else {
                gameObj.GetComponent<PoolObjKey>().poolKey = prefab;
            }
            return gameObj;
        } else {  
			resetGameObj(gameObj);
			// A reused instance is moved under nguiParent; without one it keeps its current
			// parent.
			if (nguiParent != null) {
				gameObj.transform.parent=nguiParent.transform;
			}
            return gameObj;
        }
    }


    /// <summary>
    /// 不要直接调用reset方法，会嵌套调用
    /// 这个方法可以用于ngui autoresize
    /// </summary>
    /// <param name="obj"></param>
    static void resetGameObj(GameObject obj) {
        obj.SetActive(true);
        // DontRequireReceiver lets objects without a reset method pass without an error.
        obj.SendMessage(METHOD_RESET, null, SendMessageOptions.DontRequireReceiver);
    }


}
