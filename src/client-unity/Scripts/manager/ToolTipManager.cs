/*
 * Shows two kinds of NGUI tooltips on one tip layer: press-and-hold tips bound to target objects,
 * and a queue of floating text messages. initUI must run before anything else, because it
 * instantiates the layer and looks up every template the other methods use. addTip stores a TipMes
 * per target and hooks the target's onPress. Pressing fills the tip through its update delegate,
 * loading a prefab asynchronously when a resource name is given, and showTipByMes then places it
 * beside the target through calPos; releasing hides it. showNormalMes queues strings that
 * normalTipNext plays on pooled clones: each clone's TweenCallback starts the next message and its
 * TweenAlpha returns the clone to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ToolTipManager
{
    public static GameObject bossClose;
    /// <summary>
    /// Created lazily by the instance getter, so every caller shares one manager and one set of
    /// registrations.
    /// </summary>
    private static ToolTipManager _instance;
    /// <summary>
    /// Keyed by the target object; whether a target has an entry decides whether addTip still has
    /// to hook onPress.
    /// </summary>
    private Dictionary<GameObject, TipMes> _tipMes;
    private GameObject _tipLayer;
    private GameObject _comTip;
    private GameObject _goodsTip;
    private GameObject _titleTip;
    private GameObject _monsterTip;
    private GameObject _skillTip;
    private GameObject _normalTip;
    private UILabel _comMes;
    private UISprite _comBg;
    /// <summary>
    /// Gap between the common label's position and its background's position, used as padding on
    /// each side when updateCommonText resizes the background.
    /// </summary>
    private Vector2 _comMesOffset;
    private UIRoot _root;
    private bool _isShowingTip;
    /// <summary>
    /// Record whose tip is currently on screen; loadedTipHandler compares against it to tell
    /// whether the press is still held.
    /// </summary>
    private TipMes _curShowTipMes;
    public GameObject fightChangeTip;//战力变化提示
    public GameObject lvUpTip;//升级提示
    public GameObject findPathTip;//寻路找npc提示
    public GameObject resObj;
    /// <summary>
    /// One instance per resource name, created on first load and shared by every target that names
    /// the same resource.
    /// </summary>
    private Dictionary<string, GameObject> _resToTipObj;
    /// <summary>
    /// Clones of _normalTip; an inactive clone is free for reuse.
    /// </summary>
    private List<GameObject> _normalTipPool;
    private GoodsIcon _goodsTipIcon;
    private TitleIcon _titleTipIcon;
    private MonsterIcon _monsterTipIcon;
    private SkillIcon _skillTipIcon;

    /// <summary>
    /// World-space half-height of the usable screen area, used by calPos as the vertical limit.
    /// </summary>
    private float _yExtend = 1f;
    private float _xExtend = 2f;

    /// <summary>
    /// Pending floating messages, consumed first-in first-out by normalTipNext.
    /// </summary>
    private List<string> _normalTipStr = new List<string>();

    public ToolTipManager()
    {
        _tipMes = new Dictionary<GameObject, TipMes>();
        _resToTipObj = new Dictionary<string, GameObject>();
        _normalTipPool = new List<GameObject>();
    }

    public static ToolTipManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ToolTipManager();
            }
            return _instance;
        }
    }

    public delegate void UpdateTipDelegate(GameObject target, GameObject tipGameObj, object updateParam);

    public void initUI()
    {
        _tipLayer = ResManager.instance.getRes("pre_ui_tip") as GameObject;
		// The prefab's layer is saved because AddChild gives the new child its parent's layer;
		// SetLayer puts the prefab's layer back on the whole hierarchy.
		int layer = _tipLayer.layer;
        _tipLayer = NGUITools.AddChild(UIManager.instance.uiParent, _tipLayer);
        NGUITools.SetLayer(_tipLayer, layer);
        UISortManager.instance.addPanelToLayer(_tipLayer.GetComponent<UIPanel>(), 6, int.MaxValue);
        resObj = _tipLayer;
        _comTip = _tipLayer.transform.Find("comTip").gameObject;
        _goodsTip = _tipLayer.transform.Find("goodsTip").gameObject;
        _titleTip = _tipLayer.transform.Find("titleTip").gameObject;
        _monsterTip = _tipLayer.transform.Find("monsterTip").gameObject;
        _skillTip = _tipLayer.transform.Find("skillTip").gameObject;
        _normalTip = _tipLayer.transform.Find("normalTip").gameObject;
        lvUpTip = _tipLayer.transform.Find("lvUpTip").gameObject;

        _comMes = _tipLayer.transform.Find("comTip/mes").GetComponent<UILabel>();
        _comBg = _tipLayer.transform.Find("comTip/bg").GetComponent<UISprite>();

        fightChangeTip = _tipLayer.transform.Find("fightChangeTip").gameObject;
        findPathTip = _tipLayer.transform.Find("findPathTip").gameObject;
        for (int i = 0; i < fightChangeTip.transform.childCount; i++)
        {
            fightChangeTip.transform.GetChild(i).gameObject.SetActive(false);
        }

        ToolTipManager.bossClose = _tipLayer.transform.Find("bossClose").gameObject;
        // x is measured label minus background and y background minus label, so both come out as
        // the distance from the background's anchor inward to the text.
        _comMesOffset = new Vector2(_comMes.transform.localPosition.x - _comBg.transform.localPosition.x,
                                    _comBg.transform.localPosition.y - _comMes.transform.localPosition.y);

        _root = GameObject.Find("UI").GetComponent<UIRoot>();

        Vector2 tmpTipBound = NGUIMath.ScreenToPixels(Vector2.zero, _root.transform);
        // Aspect ratio of the screen origin converted to root pixels; for a centered root this is
        // width over height, about 1.78 on 16:9, matching the half-height of 1 in _yExtend.
        _xExtend = tmpTipBound.x / tmpTipBound.y;

        NGUITools.SetActive(_comTip, false);
        NGUITools.SetActive(_goodsTip, false);
        NGUITools.SetActive(_monsterTip, false);
        NGUITools.SetActive(_skillTip, false);
        NGUITools.SetActive(_normalTip, false);
        NGUITools.SetActive(lvUpTip, false);
    }

    //在世界坐标处播放升级提示
    public void playLvUpTip(Vector3 worldPos, string mes)
    {
        // Projects through the main map camera, then converts the screen point into the tip's
        // parent space so it can be used as localPosition.
        Vector2 screenPos = MainMapControl.instance.mainCamera.camera.WorldToScreenPoint(worldPos);
        lvUpTip.transform.localPosition = NGUIMath.ScreenToParentPixels(screenPos, lvUpTip.transform);
        lvUpTip.transform.Find("mes").GetComponent<UILabel>().text = mes;
        TransformUtil.replayTweenThenUnActive(lvUpTip);
    }

    public void showNormalMes(string mesStr)
    {
        _normalTipStr.Add(mesStr);
        // A tip whose TweenCallback is still enabled has not reached its hand-off point. If none
        // is in that state, the new message starts at once; otherwise tips on screen are sped up
        // so the queue drains sooner.
        if (showingNormalTip(NORMAL_TIP_TO_IDLE).Count <= 0)
        {
            normalTipNext();
        }
        else
        {
            upSpeedShowingTip();
        }
    }

    private GameObject getNormalTipObj()
    {
        GameObject target = null;
        // Reuses the first inactive clone. Its tween handlers were wired when it was created, so
        // they are not wired again.
        for (int i = 0; i < _normalTipPool.Count; i++)
        {
            if ((!_normalTipPool[i].activeSelf))
            {
                return _normalTipPool[i];
            }
        }
        target = NGUITools.AddChild(_normalTip.transform.parent.gameObject, _normalTip);
        _normalTipPool.Add(target);
        // The callback tween (1.8 s) finishes before the fade (2.0 s), so the next message starts
        // while the current one is still fading out.
        target.GetComponent<TweenCallback>().SetOnFinished(normalTipNext);
        target.GetComponent<TweenAlpha>().SetOnFinished(normalTipRecly);
        target.SetActive(true);
        return target;

    }

    /// <summary>
    /// With NORMAL_TIP_TO_END every active clone is returned; with NORMAL_TIP_TO_IDLE only those
    /// whose TweenCallback is still running.
    /// </summary>
    private List<GameObject> showingNormalTip(int p1)
    {
        List<GameObject> ret = new List<GameObject>();
        for (int i = 0; i < _normalTipPool.Count; i++)
        {
            if (_normalTipPool[i].activeSelf)
            {
                if (p1 == NORMAL_TIP_TO_END || (_normalTipPool[i].GetComponent<TweenCallback>().enabled))
                {
                    ret.Add(_normalTipPool[i]);
                }
            }
        }
        return ret;
    }

    private const int NORMAL_TIP_TO_IDLE = 1;
    private const int NORMAL_TIP_TO_END = 0;
    private void normalTipNext()
    {
        // An empty queue simply ends the chain; the next showNormalMes restarts it.
        if (_normalTipStr.Count <= 0)
        {
            return;
        }
        string tmpTipStr = _normalTipStr[0];
        _normalTipStr.RemoveAt(0);
        GameObject normalObj = getNormalTipObj();
        normalObj.SetActive(true);
        normalObj.transform.Find("mes").GetComponent<UILabel>().text = tmpTipStr;
        UITweener tweenAlpha = normalObj.GetComponent<TweenAlpha>();
        UITweener tweenPos = normalObj.GetComponent<TweenPosition>();
        UITweener tweenCall = normalObj.GetComponent<TweenCallback>();
        // Durations are reset on every start because upSpeedShowingTip may have shortened them on
        // a reused clone.
        tweenAlpha.duration = 2.0f;
        tweenPos.duration = 2.0f;
        tweenCall.duration = 1.8f;
        tweenAlpha.resetToPlay();
        tweenPos.resetToPlay();
        tweenCall.resetToPlay();
        // When a backlog remains, the just-started tip is also sped up, since the TO_END query
        // includes it.
        if (_normalTipStr.Count > 0)
        {
            upSpeedShowingTip();
        }
    }

    private void upSpeedShowingTip()
    {
        List<GameObject> showingTip = showingNormalTip(NORMAL_TIP_TO_END);
        int strCount = _normalTipStr.Count;
        for (int i = 0; i < showingTip.Count; i++)
        {
            GameObject tipObj = showingTip[i];
            // The speed depends on the backlog: more than 5 queued strings, e.g. 7, gives
            // 0.2/0.2/0.15 s; 1 to 5 gives 0.5/0.5/0.4 s.
            tipObj.GetComponent<TweenAlpha>().duration = (strCount > 5) ? 0.2F : 0.5F;
            tipObj.GetComponent<TweenPosition>().duration = (strCount > 5) ? 0.2F : 0.5F;
            tipObj.GetComponent<TweenCallback>().duration = (strCount > 5) ? 0.15F : 0.4F;
        }
    }

    private void normalTipRecly()
    {
        // UITweener.current is the TweenAlpha whose finish fired this handler; deactivating its
        // object frees the clone in the pool.
        UITweener.current.gameObject.SetActive(false);
    }

    public void addTip(GameObject target, string mes, UpdateTipDelegate updateHandler = null, GameObject tipGameObj = null, object updateParam = null, string resName = null)  //resName:dynAsync的时候,如果res不为空,就异步加载
    {
        TipMes tmpMes = getTipMes(target);
        // Without a handler, the tip falls back to the shared common tip and shows mes as plain
        // text.
        if (updateHandler == null)
        {
            updateHandler = updateCommonText;
            tipGameObj = _comTip;
            updateParam = mes;
        }
        if (tmpMes == null)
        {
            tmpMes = new TipMes(target, mes, tipGameObj, updateHandler, updateParam, resName);
            _tipMes.Add(target, tmpMes);
            UIEventListener listener = target.GetComponent<UIEventListener>();
            // A collider is added only together with a newly added listener, so the target can
            // receive presses.
            if (listener == null)
            {
                listener = target.AddComponent<UIEventListener>();
                NGUITools.AddWidgetCollider(target);
            }
            listener.onPress += targetPress;
        }
        else
        {
            // Re-registering overwrites the record and leaves the existing onPress subscription
            // alone, so the handler is never attached twice.
            tmpMes.setProperty(target, mes, tipGameObj, updateHandler, updateParam, resName);
        }
    }

    private void targetPress(GameObject target, bool state)
    {
        TipMes tipMes = getTipMes(target);
        if (tipMes == null)
        {
            SimpleDebug.Warning("can not find tip mes :" + target.name, SimpleDebug.WarnigLevel.Default);
            return;
        }
        // state is true on press and false on release.
        if (state)
        {
            NGUITools.SetActive(tipMes.tipGameObj, true);
            // A resource-backed tip uses its cached instance if one exists; otherwise it shows
            // "Loading..." in the common tip and loads asynchronously.
            if (tipMes.resName != null)
            {
				GameObject tipGameObj = null;
				_resToTipObj.TryGetValue(tipMes.resName, out tipGameObj);
                if (tipGameObj != null)
                {
                    tipMes.tipGameObj = tipGameObj;
                    showTipByMes(tipMes);
                }
                else
                {
                    UpdateTipDelegate tmpUpdateHandler = tipMes.updateHandler;
                    object tmpUpdateParam = tipMes.updateParam;
                    // Only tipGameObj keeps the common tip after this block; the handler and param
                    // are restored so the loaded prefab is filled with the real content.
                    tipMes.tipGameObj = _comTip;
                    tipMes.updateParam = "Loading...";
                    tipMes.updateHandler = updateCommonText;
                    showTipByMes(tipMes);
                    tipMes.updateParam = tmpUpdateParam;
                    tipMes.updateHandler = tmpUpdateHandler;

                    ResManager.instance.load(tipMes.resName, loadedTipHandler, tipMes, null, null);
                }
            }
            else if (tipMes.updateHandler != null)
            {
                showTipByMes(tipMes);
            }
        }
        else
        {
            // Release hides whichever tip object the record points at, including the "Loading..."
            // common tip if loading is still in progress.
            NGUITools.SetActive(tipMes.tipGameObj, false);
            _curShowTipMes = null;
            _isShowingTip = false;
        }
    }

    private void loadedTipHandler(object res, object p1)
    {
        GameObject tipPrefab = res as GameObject;
        TipMes tmpTipMes = p1 as TipMes;
        // Instantiates once per resource name; later loads of the same name reuse the cached
        // instance.
        if (!_resToTipObj.ContainsKey(tmpTipMes.resName))
        {
            tipPrefab = NGUITools.AddChild(_tipLayer, tipPrefab);
            _resToTipObj[tmpTipMes.resName] = tipPrefab;
        }
        else
        {
            tipPrefab = _resToTipObj[tmpTipMes.resName];
        }
        // The prefab is shown only if the same record is still being pressed, swapping out the
        // "Loading..." tip; otherwise it is hidden until the next press finds it in the cache.
        if ((_curShowTipMes != null) && (_curShowTipMes == tmpTipMes))
        {
            if (tmpTipMes.tipGameObj != null)
            {
                NGUITools.SetActive(tmpTipMes.tipGameObj, false);
            }
            tmpTipMes.tipGameObj = tipPrefab;
            showTipByMes(tmpTipMes);
        }
        else
        {
            NGUITools.SetActive(tipPrefab, false);
        }
    }

    private void showTipByMes(TipMes tipMes)
    {
        // Content is filled before bounds are measured, so the tip size reflects the new text or
        // data.
        tipMes.updateHandler(tipMes.obj, tipMes.tipGameObj, tipMes.updateParam);
        tipMes.tipGameObj.transform.parent = _tipLayer.transform;
        Bounds tipBound = NGUIMath.CalculateAbsoluteWidgetBounds(tipMes.tipGameObj.transform);
        Bounds targetBound = NGUIMath.CalculateAbsoluteWidgetBounds(tipMes.obj.transform);
        // calPos returns where the tip's center should go. Subtracting the current center and
        // adding the current position moves the tip so its center lands there. Example: center
        // (0.1, 0.2), anchor (0.5, 0.3), position (0, 0) gives a new position of (0.4, 0.1).
        Vector2 anchorPos = calPos(tipBound, targetBound);
        anchorPos.x -= tipBound.center.x;
        anchorPos.y -= tipBound.center.y;
        Vector3 pos = tipMes.tipGameObj.transform.position;
        anchorPos.x = pos.x + anchorPos.x;
        anchorPos.y = pos.y + anchorPos.y;
        tipMes.tipGameObj.transform.position = anchorPos;
        // Local coordinates are rounded to whole pixels after placement.
        anchorPos = tipMes.tipGameObj.transform.localPosition;
        anchorPos.x = Mathf.Round(anchorPos.x);
        anchorPos.y = Mathf.Round(anchorPos.y);
        tipMes.tipGameObj.transform.localPosition = anchorPos;
        _isShowingTip = true;
        _curShowTipMes = tipMes;
    }

    ///
    /// 根据target位置,以及tipBound大小
    /// 计算出tip的显示位置
    private Vector2 calPos(Bounds tipBound,Bounds targetBound)
    {
        // Index 0 is the lowest allowed center, 1 just below the target, 2 just above it, and 3
        // the highest allowed; xValue is arranged the same way from left to right.
        float[] yValue = new float[]{
            -_yExtend + tipBound.extents.y,
            targetBound.center.y - targetBound.extents.y - tipBound.extents.y,
            targetBound.center.y + targetBound.extents.y + tipBound.extents.y,
            _yExtend - tipBound.extents.y,
        };
        float[] xValue = new float[] {
            -_xExtend + tipBound.extents.x,
            targetBound.center.x - targetBound.extents.x - tipBound.extents.x,
            targetBound.center.x + targetBound.extents.x + tipBound.extents.x,
            _xExtend - tipBound.extents.x,
        };
        float[] yExtre = new float[] {
            -_yExtend + tipBound.extents.y,
            _yExtend - tipBound.extents.y,
        };
        float[] xExtre = new float[] {
            -_xExtend + tipBound.extents.x,
            _xExtend - tipBound.extents.x,
        };
        Vector2 anchorPos = Vector2.zero;
        // Sides are tried in the order above, right, below, left; the first where the adjacent
        // position still fits within the screen limit wins.
        for (int i = 3; i >= 0; i--)
        {
            if ((i % 2) == 1)
            {

                // Example: target center y 0.5 with extent 0.1 and tip extent 0.2 puts yValue[2]
                // at 0.8 and yValue[3] at 0.8. It fits exactly, so the tip goes above; with the
                // target center at 0.7, yValue[2] is 1.0 and the right side is tried instead.
                if (yValue[i] >= yValue[i - 1])
                {
                    // The two candidates lie on the same side of the target with the adjacent one
                    // nearer, so the adjacent position is the one picked; a tie picks index i-1,
                    // which is equal.
                    if (Math.Abs(yValue[i] - targetBound.center.y) < Math.Abs(yValue[i - 1] - targetBound.center.y))
                    {
                        anchorPos.y = yValue[i];
                    }
                    else
                    {
                        anchorPos.y = yValue[i - 1];
                    }
                    // Horizontally the tip's left edge starts at the target's center, clamped so
                    // the tip stays on screen.
                    anchorPos.x = Mathf.Clamp((targetBound.center.x + tipBound.extents.x), xExtre[0], xExtre[1]);
                    return anchorPos;
                }
            }
            else
            {
                if (xValue[i + 1] >= xValue[i])
                {
                    if (Math.Abs(xValue[i + 1] - targetBound.center.x) < Math.Abs(xValue[i] - targetBound.center.x))
                    {
                        anchorPos.x = xValue[i + 1];
                    }
                    else
                    {
                        anchorPos.x = xValue[i];
                    }
                    // For side placement the tip's bottom edge sits at the target's center,
                    // clamped vertically.
                    anchorPos.y = Mathf.Clamp((targetBound.center.y + tipBound.extents.y), yExtre[0], yExtre[1]);
                    return anchorPos;
                }
            }
        }
        // No side fits, so the tip is offset from the target's center by its own half size,
        // without clamping.
        anchorPos.x = targetBound.center.x + tipBound.extents.x;
        anchorPos.y = targetBound.center.y + tipBound.extents.y;
        return anchorPos;
    }

    private void updateCommonText(GameObject target, GameObject tipGameObj, object updateParam)
    {
        string tmpStr = updateParam as string;
        _comMes.text = tmpStr;
        // The background is grown to the printed text plus padding on both sides; e.g. offset (10,
        // 8) and text 120×30 give 140×46.
        Vector2 strSize = _comMes.printedSize;
        _comBg.width = Convert.ToInt32(_comMesOffset.x * 2 + strSize.x);
        _comBg.height = Convert.ToInt32(_comMesOffset.y * 2 + strSize.y);

    }

    public void removeTip(GameObject target)
    {
        TipMes tmpTipMes = getTipMes(target);
        if (tmpTipMes != null)
        {
            // The subscription is removed from the stored target's listener; a tip already on
            // screen stays visible.
            tmpTipMes.obj.GetComponent<UIEventListener>().onPress -= targetPress;
            _tipMes.Remove(target);
        }
    }

    private TipMes getTipMes(GameObject go)
    {
        TipMes ret = null;
		_tipMes.TryGetValue(go, out ret);
        return ret;
    }

    public void addTitleTip(GameObject target, RoleTitleConfig data)
    {
        addTip(target,null,updateTitleTip,_titleTip,data,null);
    }

    public void addGoodsTip(GameObject target, GoodsConfig data)
    {
        addTip(target, null, updateGoodsTip, _goodsTip, data, null);
    }

    public void addMonsterTip(GameObject target, MonsterConfig data)
    {
        addTip(target, null, updateMonsterTip, _monsterTip, data, null);
    }

    public void addSkillTip(GameObject target, ActiveSkill data)
    {
        addTip(target, null, updateSkillTip, _skillTip, data, null);
    }

    public void addSkillTip(GameObject target, PassiveSkill data)
    {
        addTip(target, null, updateSkillTip, _skillTip, data, null);
    }

    private void updateGoodsTip(GameObject target, GameObject tipObj, object p1)
    {
        GoodsConfig config = p1 as GoodsConfig;
        // The icon wrapper is built on the first call and bound to that tip object, then reused
        // for every later update.
        if (_goodsTipIcon == null)
        {
            _goodsTipIcon = new GoodsIcon(tipObj.transform);
        }
        _goodsTipIcon.updateByConfig(config);
    }

    private void updateTitleTip(GameObject target, GameObject tipObj, object p1)
    {
        RoleTitleConfig config = p1 as RoleTitleConfig;
        if (_titleTipIcon == null)
        {
            _titleTipIcon = new TitleIcon(tipObj.transform);
        }
        _titleTipIcon.update(config);
    }

    private void updateMonsterTip(GameObject target, GameObject tipObj, object p1)
    {
        MonsterConfig config = p1 as MonsterConfig;
        if (_monsterTipIcon == null)
        {
            _monsterTipIcon = new MonsterIcon(tipObj.transform);
        }
        _monsterTipIcon.updateByConfig(config);
    }

    private void updateSkillTip(GameObject target, GameObject tipObj, object p1)
    {
        // Either an ActiveSkill or a PassiveSkill reaches this handler; if p1 is not an
        // ActiveSkill, the PassiveSkill cast, possibly null, is passed on.
        ActiveSkill config = p1 as ActiveSkill;
        PassiveSkill passiveSkill = p1 as PassiveSkill;
        if (_skillTipIcon == null)
        {
            _skillTipIcon = new SkillIcon(tipObj.transform);
        }
        if (config != null)
        {
            _skillTipIcon.updateByConfig(config);
        }
        else
        {
            _skillTipIcon.updateByConfig(passiveSkill);
        }
    }

    /// <summary>
    /// Registration for one target: the tip object to show, the delegate that fills it, its
    /// argument and an optional resource to load.
    /// </summary>
    private class TipMes
    {
        public GameObject obj;
        public string mes;
        public UpdateTipDelegate updateHandler;
        public GameObject tipGameObj;
        public object updateParam;
        public string resName;
        public TipMes(GameObject pObj, string pMes, GameObject pTipGameObj,
                      UpdateTipDelegate pUpdateHandler, object pUpdateParam, string presName)
        {
            obj = pObj;
            mes = pMes;
            tipGameObj = pTipGameObj;
            updateHandler = pUpdateHandler;
            updateParam = pUpdateParam;
            resName = presName;
        }

        public void setProperty(GameObject pObj, string pMes, GameObject pTipGameObj,
                                UpdateTipDelegate pUpdateHandler, object pUpdateParam, string presName)
        {
            obj = pObj;
            mes = pMes;
            tipGameObj = pTipGameObj;
            updateHandler = pUpdateHandler;
            updateParam = pUpdateParam;
            resName = presName;
        }
    }
}
