/*
 * Shows floating combat text over the fight scene: damage and heal numbers, buff icons, skill
 * banners and the combo counter. World positions are projected to the screen, dropped if off
 * screen, and then mapped into the numObj layer. Number prefabs come from the inspector list
 * typeToObjs, keyed by Type, and are spawned through PoolObjManager. Buff icons are cloned from
 * the buffMes child into a fixed pool of 30, and each icon deactivates itself when its position
 * tween ends so it can be reused. The two paths share _tweenOffsetY, the rise distance read from a
 * prefab's tween.
 */
using UnityEngine;
using System.Reflection;

public class FightNumManager : MonoBehaviour
{
    ComboUI combo;
    public TypeToObj[] typeToObjs;
    GameObject _numObj;
    GameObject _skillUI;
    GameObject _buffMes;
    bool _needDisablePrefab;
    EventDelegate _finish;
    /// <summary>
    /// Rise distance of a floating text in NGUI pixels. Each play re-reads it from the tween before
    /// overwriting the tween, so the prefab's own distance is kept.
    /// </summary>
    float _tweenOffsetY = 30f;
    public GameObject skillUI
    {
        get { return _skillUI; }
    }
    // Use this for initialization
    void Awake()
    {
        // Awake needs the combo, numObj, skill and buffMes children, and fails on a missing one.
        combo = transform.Find("combo").gameObject.GetComponent<ComboUI>();
        _numObj = transform.Find("numObj").gameObject;
        _skillUI = transform.Find("skill").gameObject;
        _buffMes = transform.Find("buffMes").gameObject;
        // The inspector templates are only clone sources, so they are hidden and marked not to
        // destroy themselves when their animation ends.
        foreach (TypeToObj to in typeToObjs)
        {
            FightFloaNum n = to.obj.GetComponent<FightFloaNum>();
            n.destroyAfterEnd = false;
            NGUITools.SetActive(to.obj, false);
        }
    }
    void Start()
    {
        // Spawned numbers live under numObj, so clearing it at start and on disable removes any
        // text left from an earlier fight.
        TransformUtil.destroyAllChild(_numObj.transform);
    }
    void OnDisable()
    {
        TransformUtil.destroyAllChild(_numObj.transform);
    }
    public void addHit()
    {
        // For curType 11 the combo counter is not advanced.
        if (DungeonSceneMan.instance.curType != 11)
        {
            combo.addHit();
        }
    }

    /// <summary>
    /// 播放警告说明 一回合拉死10回合 等
    /// </summary>
    /// <param name="strs"></param>
    public void playWarningStr(string[] strs, EventDelegate finish)
    {
        // The strings are not shown; the callback runs at once.
        finish.Execute();
    }
    /// <summary>
    /// 播放 预备 开始
    /// </summary>
    public void playBoxDungeonBeginStr(EventDelegate finish)
    {
        // The callback is stored so executeReadyCallback can run it and then clear it, so a later
        // call cannot fire it twice.
        _finish = finish;
        executeReadyCallback();
    }
    /// <summary>
    /// 准备动画完成
    /// </summary>
    [ObfuscationAttribute(Exclude = true)]
    void executeReadyCallback()
    {
        _finish.Execute();
        _finish = null;
    }
    public void playSkillUI(int id)
    {
        // A banner already added under skill is replayed. Otherwise the prefab is loaded, and
        // loadedSkillUI adds and plays it.
        Transform tf = _skillUI.transform.Find("ui_skill_" + id);
        if (tf)
        {
            TransformUtil.replayTweenThenUnActive(tf.gameObject);
        }
        else
        {
            ResManager.instance.load("ui_skill_" + id, loadedSkillUI);
        }
    }
    void loadedSkillUI(object res, object info)
    {
        GameObject resParent = res as GameObject;
        GameObject tmp = null;
        // The name is checked again so that repeated loads of the same banner reuse one child
        // instead of stacking copies.
        if (_skillUI.transform.Find(resParent.name) == null)
        {
            tmp = NGUITools.AddChild(_skillUI, resParent);
            tmp.name = resParent.name;
            // AddChild does not carry over the prefab's local position, so it is copied to keep
            // the banner where the prefab places it.
            tmp.transform.localPosition = resParent.transform.localPosition;
        }
        else
        {
            tmp = _skillUI.transform.Find(resParent.name).gameObject;
        }
        
        TransformUtil.replayTweenThenUnActive(tmp);
    }
    /// <summary>
    /// 播放buff飘字
    /// </summary>
    /// <param name="str"></param>
    /// <param name="worldPos"></param>
    public void playBuff(string str, Vector3 worldPos)
    {

        Vector2 screenPos = DungeonSceneMan.instance.worldCamera.WorldToScreenPoint(worldPos);
        // Points off screen are dropped. 80 pixels below the bottom edge are still allowed so text
        // rising from there can come into view.
        if (screenPos.x < 0 || screenPos.y < -80f || screenPos.x > Screen.width || screenPos.y > Screen.height)
        {
            return;
        }
        //从池中寻找
        GameObject go = getObjInPool();
        // When all 30 pool slots hold active icons, the buff is not shown.
        if (go == null)
        {
            return;
        }
        UISprite uiSp = go.GetComponent<UISprite>();
        if (uiSp)
        {
            uiSp.spriteName = str;
        }
        go.SetActive(true);
        Vector3 nguiPos = NGUIMath.ScreenToParentPixels(screenPos, _numObj.transform);
        go.transform.position = nguiPos;
        UITweener[] uis = go.GetComponents<UITweener>();
        for (int i = 0; i < uis.Length; i++)
        {
            if (uis[i] is TweenPosition)
            {
                TweenPosition tp = uis[i] as TweenPosition;
                if (tp != null)
                {
                    // The offset is read before from and to are rewritten. Because to is set to
                    // from plus the offset, the next read gives the same value. For a prefab tween
                    // from y 0 to y 30, an icon placed at y 200 rises to 230.
                    _tweenOffsetY = tp.to.y - tp.from.y;
                    tp.from = nguiPos;
                    tp.to = new Vector3(nguiPos.x, nguiPos.y + _tweenOffsetY, 0);
                }
            }
            uis[i].resetToPlay();

        }
    }

    GameObject[] _buffMesPool = new GameObject[30];

    GameObject getObjInPool()
    {
        int len = _buffMesPool.Length;
        int emptyIdx = -1;
        // An existing inactive icon is reused first. If none is free, the last empty slot found is
        // filled with a new clone.
        for (int i = 0; i < len; i++)
        {
            if (_buffMesPool[i] != null && !_buffMesPool[i].activeSelf)
            {
                return _buffMesPool[i];
            }
            else if (_buffMesPool[i] == null)
            {
                emptyIdx = i;
            }
        }
        if (emptyIdx >= 0)
        {
            GameObject go = NGUITools.AddChild(_numObj, _buffMes);
            _buffMesPool[emptyIdx] = go;
            TweenPosition tp = go.GetComponent<TweenPosition>();
            if (tp != null)
            {
                // The finish callback deactivates the icon, which is what puts it back into the
                // pool.
                tp.AddOnFinished(new EventDelegate.Callback(tnFinish));
            }
            return go;
        }
        return null;
    }

    void tnFinish()
    {
        if (UITweener.current)
        {
            UITweener.current.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 播放字符串，游戏世界位置，类行
    /// </summary>
    public void playStr(string str, Vector3 worldPos, Type type)
    {
        // Damage on enemies is hidden when the game setting turns hurt numbers off. Other types
        // still show.
        if (!GameSetting.instance.showHurtNum && type == Type.EnemyHit)
        {
            return;
        }
        Vector2 screenPos = DungeonSceneMan.instance.worldCamera.WorldToScreenPoint(worldPos);
        if (screenPos.x < 0 || screenPos.y < -80f || screenPos.x > Screen.width || screenPos.y > Screen.height)
        {
            return;
        }
        GameObject go = PoolObjManager.getGameObj(getObjByType(type), _numObj);
        if (go == null)
        {
            Debug.LogWarning("can find num obj ,type:" + type);
            return;
        }
        NGUITools.SetActive(go, true);
        FightFloaNum ffn = go.GetComponent<FightFloaNum>();
        if (ffn == null)
        {
            return;
        }
        if (ffn.mes != null)
        {
            ffn.mes.text = str;
        }
        // Unlike the hidden templates, each spawned copy destroys itself after its animation.
        ffn.destroyAfterEnd = true;

        Vector3 nguiPos = NGUIMath.ScreenToParentPixels(screenPos, _numObj.transform);
        go.transform.position = nguiPos;

        TweenPosition tp = ffn.posTween;
        if (tp != null)
        {
            _tweenOffsetY = tp.to.y - tp.from.y;
            tp.from = go.transform.position;
            tp.to = new Vector3(nguiPos.x, nguiPos.y + _tweenOffsetY, 0);
        }

        ffn.playNum();
    }
    /// <summary>
    /// 获取类型对应的值
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    GameObject getObjByType(Type type)
    {
        // The first entry with a matching type wins. A type with no entry gives null.
        foreach (TypeToObj t in typeToObjs)
        {
            if (t.type == type)
            {
                return t.obj;
            }
        }
        return null;
    }
    [System.Serializable]
    public class TypeToObj
    {
        public Type type;
        public GameObject obj;
    }
    /// <summary>
    /// The enum numbers are what Unity stores for each inspector entry, so renumbering would remap
    /// existing entries.
    /// </summary>
    [System.Serializable]
    public enum Type
    {

        EnemyHit = 0,
        ActorHit = 1,
        ActorHit2 = 2,
        EnemyCritHit = 3,
        ActorCritHit = 4,
        ActorHpAdd = 5,
        ActorMpAdd = 6,
        NormalMes = 7,
    }
}
