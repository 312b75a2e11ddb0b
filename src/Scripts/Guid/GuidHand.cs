/*
 * Runs a configured step-by-step tutorial (a "guid") over the game's UI and dungeon scenes.
 * startGuid loads the guide config, resets the per-run fields and shows an overlay built once by
 * initUI. Guide 1 first goes through role creation and a scripted dungeon with a temporary
 * loadout. goNextStep then advances the step index and acts on each step's type; waiting steps
 * register a listener, click hook or repeat timer whose handler calls goNextStep again. A missing
 * step ends the run in finishGuid, which unhooks what steps left waiting, reports the result and
 * records the guide. The steps share state through _curStep, btnGo, the remembered event names and
 * the spawned actors in _tmpHat.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A single instance holds one running tutorial at a time; startGuid resets the per-run fields but
/// keeps the overlay built by initUI, so the same instance can run later guides.
/// </summary>
public class GuidHand
{
    /// <summary>
    /// True from startGuid until finishGuid; goNextStep and checkRange do nothing once it is false,
    /// which is what makes late timers and event callbacks harmless after the guide ends.
    /// </summary>
    private bool _isGuiding;

    public GuidConfig _curGuid;
    /// <summary>
    /// _curStepIdx starts at 0 and is incremented before each lookup, so the first step fetched is
    /// index 1; _curStep becomes null when the config has no step at that index, which ends the
    /// guide.
    /// </summary>
    private GuidStepConfig _curStep;
    private int _curStepIdx;
    public GameObject _guidObj;
    Transform _tipParent;
    /// <summary>
    /// Tip objects keyed by the number after the first three characters of their name; showTip
    /// activates at most the one matching key.
    /// </summary>
    Dictionary<int, GameObject> _tips;
    /// <summary>
    /// Objects hidden by setObjectActive, keyed by path, because GameObject.Find cannot return
    /// inactive objects; a later step that reactivates the same path looks the object up here.
    /// </summary>
    private Dictionary<string, GameObject> _unActiveObj;
    /// <summary>
    /// One set of shield pieces per shield mode 1, 2 and 3; setShield treats the first four pieces
    /// of a set as top, right, bottom and left around a target.
    /// </summary>
    private Transform[] _shields;
    private Transform[] _shields2;
    private Transform[] _shields3;
    /// <summary>
    /// World position of the first shield piece when built, put back by setShield when it has no
    /// target.
    /// </summary>
    private Vector3 _shield0Pos;
    /// <summary>
    /// _finish is set by finishGuid; error is set when goNextStep catches an exception, just before
    /// the overlay is destroyed.
    /// </summary>
    public bool _finish;
    public bool error;

    /// <summary>
    /// Static so the loadout saved before guide 1 swaps it survives across instances; sendOK and
    /// the beginboss2 command assign these back to the role.
    /// </summary>
    private static WeaponData[] _lastWeapons;
    private static RoleSkill[] _lastSkills;

    /// <summary>
    /// Spawn entries of the first map of dungeon 1 with batchIndex 0 or -1, collected in
    /// createdHandler; resetCam reads the positions and rotations of the first three.
    /// </summary>
    List<DungeonTool.EnemyMapSpawnerData> _tmons = null;

    /// <summary>
    /// Event names registered for forceFinish and eventHandler respectively, remembered so
    /// finishGuid can unregister them.
    /// </summary>
    private string evtName;
    private string evtName2;

    /// <summary>
    /// Button of the current type 7 or 11 step; setGoBtnShield fits the tip and shield around it
    /// and finishGuid unhooks its click handler.
    /// </summary>
    private GameObject btnGo;

    /// <summary>
    /// Actors spawned by resetCam in the same order as _ids; later commands index slots 0, 1 and 2,
    /// so they depend on resetCam having run first.
    /// </summary>
    private List<ActionBase> _tmpHat;

    /// <summary>
    /// Number of pauseAgain calls needed before it moves on to the next step.
    /// </summary>
    int _pauseTime = 1;
    /// <summary>
    /// Enemy ids spawned by resetCam; slot i pairs with _tmons[i], and the fllow command maps a
    /// configured id back to its slot with Array.IndexOf.
    /// </summary>
    int[] _ids = new int[] { 10004, 10005, 10003 };
	public GuidHand ()
	{
	}
	public bool isGuiding{
		get{ return _isGuiding;}
	}

    public GuidStepConfig curStep { get { return _curStep; } }

    public int curStepIdx { get { return _curStepIdx; } }

    /// <summary>
    /// Builds the overlay once under the UI root; later calls skip everything while _guidObj is
    /// set. The shield2 and shield3 parents are switched on so their sh children can be collected,
    /// and each tip and shield piece starts hidden.
    /// </summary>
    void initUI()
    {
        if(_guidObj== null){
            _guidObj = NGUITools.AddChild(UIManager.instance.uiParent, ResManager.instance.getRes("pre_ui_guid") as GameObject);
            Transform[] ts = TransformUtil.getChildsByPreName(_guidObj.transform.Find("tipObj"), "tip");
            _tipParent = _guidObj.transform.Find("tipObj");
            _tips = new Dictionary<int, GameObject>();
            for(int i = 0;i<ts.Length;i++){
                // Substring(3) drops the three-character prefix, so a child named tip12 is stored
                // under key 12.
                _tips[System.Convert.ToInt32(ts[i].name.Substring(3))] = ts[i].gameObject;
                ts[i].gameObject.SetActive(false);
            }

            _shields = TransformUtil.getChildsByPreName(_guidObj.transform, "sh", 0);
            _guidObj.transform.Find("shield2").gameObject.SetActive(true);
            _guidObj.transform.Find("shield3").gameObject.SetActive(true);
            _shields2 = TransformUtil.getChildsByPreName(_guidObj.transform.Find("shield2"), "sh", 0);
            _shields3 = TransformUtil.getChildsByPreName(_guidObj.transform.Find("shield3"), "sh", 0);
            // Loops over the length of _shields but indexes _shields2 and _shields3 with the same
            // i, so both other sets need at least as many pieces as the first.
            for (int i = 0; i < _shields.Length; i++)
            {
                _shields[i].gameObject.SetActive(false);
                _shields2[i].gameObject.SetActive(false);
                _shields3[i].gameObject.SetActive(false);
            }
            _shield0Pos = _shields[0].position;
            // Puts the overlay panel on the top UI layer so it draws above other windows.
            UISortManager.instance.addPanelToLayer(_guidObj.GetComponent<UIPanel>(),UISortManager.LayerUITop);
        }
    }

    /// <summary>
    /// Moves every tip back under the tip container, undoing any tipBind reparenting, and leaves
    /// only the tip keyed idx active; an idx with no tip hides them all.
    /// </summary>
    void showTip(int idx)
    {
        foreach (KeyValuePair<int, GameObject> kvp in _tips)
        {
            kvp.Value.transform.parent = _tipParent;
            kvp.Value.SetActive(kvp.Key == idx);
        }
    }

    /// <summary>
    /// Shows only the shield set matching idx and hides the others; idx 0 hides all and returns.
    /// With a target the four pieces of the chosen set are moved around the target's bounds, and
    /// with none only the first piece returns to its built position.
    /// </summary>
    void setShield(GameObject go, int idx)
    {
        for (int i = 0; i < _shields.Length; i++)
        {
            _shields[i].gameObject.SetActive(idx == 1);
        }

        for (int i = 0; i < _shields2.Length; i++)
        {
            _shields2[i].gameObject.SetActive(idx == 2);
        }

        for (int i = 0; i < _shields3.Length; i++)
        {
            _shields3[i].gameObject.SetActive(idx == 3);
        }

        if (idx == 0)
        {
            return;
        }

        Transform[] ss = null;
        if (idx == 1)
        {
            ss = _shields;
        }

        if (idx == 2)
        {
            ss = _shields2;
        }

        if (idx == 3)
        {
            ss = _shields3;
        }

        if (go != null)
        {
            // Widget bounds are empty for objects without widgets; then the box collider size
            // scaled by lossyScale and centred on the object stands in. E.g. a 100 by 40 collider
            // with scale 0.002 gives bounds of 0.2 by 0.08.
            Bounds bb = NGUIMath.CalculateAbsoluteWidgetBounds(go.transform);
            if (bb.size.x <= 0 || bb.size.y <= 0)
            {
                BoxCollider bl = go.GetComponent<BoxCollider>();
                if (bl != null)
                {
                    Vector3 ss2 = new Vector3(bl.size.x * go.transform.lossyScale.x, bl.size.y * go.transform.lossyScale.y, bl.size.z * go.transform.lossyScale.z);
                    bb.size = ss2;
                    bb.center = go.transform.position;
                }
            }
            // Pieces 0 and 2 are centred above and below the bounds; pieces 1 and 3 move only
            // along x to the right and left edges and keep their own y.
            ss[0].position = new Vector3(bb.center.x, bb.max.y);
            ss[1].position = new Vector3(bb.max.x, ss[1].position.y);
            ss[2].position = new Vector3(bb.center.x, bb.min.y);
            ss[3].position = new Vector3(bb.min.x, ss[3].position.y);

            // Top and bottom pieces are widened to the local x gap between the right and left
            // pieces, rounded up; e.g. local x of 150 and -150 gives width 300.
            ss[0].GetComponent<UIWidget>().width = Mathf.CeilToInt(ss[1].localPosition.x - ss[3].localPosition.x);
            ss[2].GetComponent<UIWidget>().width = Mathf.CeilToInt(ss[1].localPosition.x - ss[3].localPosition.x);
        }
        else
        {
            ss[0].position = _shield0Pos;
        }
    }

	/// <summary>
	/// Clears the event names and button of any earlier run, loads the config and resets the index
	/// before the first goNextStep. Guide 1 first passes role creation when the server requires it
	/// and then createdHandler; other guides start their first step at once.
	/// </summary>
	public void startGuid(int gid){
        initUI();

        evtName = null;
        evtName2 = null;
        btnGo = null;
		_isGuiding = true;
		_curGuid = GameData.instance.configData.getGuidConfig(gid);
		_curStepIdx = 0;
        _guidObj.SetActive(true);
        Debug.Log("start guid "+gid);
        if (gid == 1)
        {
            if (SysProtoHandler.needRoleCreate)
            {
                // createdHandler runs when the creation window dispatches role_create and removes
                // this listener itself.
                MvcEventDispatcher.instance.addEventListener("role_create", createdHandler, false);
                UIManager.instance.loadWindow("pre_ui_role_create", null, null, null, true, true, 0.5f, UILayer.WindowLayer.Top);
            }
            else
            {
                createdHandler(null);
            }
        }
        else
        {
            goNextStep();
        }
	}


    /// <summary>
    /// Stages the opening battle: saves the role's first two weapons and its skills in the statics,
    /// equips a fixed weapon, four skills, a funnel and a wing, then enters dungeon 1 as a drama
    /// dungeon. The overlay stays hidden until modeChangeHandler sees the switch to dungeon mode.
    /// </summary>
    private void createdHandler(EventBase eb)
    {
        
        MvcEventDispatcher.instance.removeEventListener("role_create", createdHandler);
        UIManager.instance.destroyWin("pre_ui_role_create");
        // beginboss sets canguidDngFinish back to true, and sendOK for guide 1 turns automatic
        // batches back on.
        GuidControl.canguidDngFinish = false;
        DungeonSceneMan.instance.autoBatch = false;

        _lastWeapons = new WeaponData[] { GameData.instance.myPlayer.role.weapons[0], GameData.instance.myPlayer.role.weapons[1] };
        _lastSkills = GameData.instance.myPlayer.role.curSkill;
        GameData.instance.myPlayer.role.weapons[0] = new WeaponData(1102, 0, 1102, 0);
        GameData.instance.myPlayer.role.curSkill = new RoleSkill[] { new RoleSkill(GameData.instance.configData.getActiveSkill(20703), 1), new RoleSkill(GameData.instance.configData.getActiveSkill(20702), 1), new RoleSkill(GameData.instance.configData.getActiveSkill(20303), 1), new RoleSkill(GameData.instance.configData.getActiveSkill(20801), 1) };
        GameData.instance.myPlayer.role.addFunnelData(new FunnelData(2007, 2007, 1, 1, 0, 0, 0, new Dictionary<int, int>(), new Dictionary<int, int>(), 2007));
        GameData.instance.myPlayer.role.curFunnelServerId = 2007;
        GameData.instance.myPlayer.role.addWingData(new WingData(201, 1, 0, 201));
        GameData.instance.myPlayer.role.currWingId = 201;
        _guidObj.SetActive(false);
        
        DungeonTool.DungeonMapsConfig p_dungeonMapsConfig = GameData.instance.configData.getDungeonMapsConfigByID(1);

        DungeonTool.EnemyMapSpawnerData[] _tenKises_ = p_dungeonMapsConfig.maps[0].enemyInfo;
        _tmons = new List<DungeonTool.EnemyMapSpawnerData>();
        for (int i = 0; i < _tenKises_.Length;i++ )
        {
            // Entries of batch 0 or -1 are marked -1 in the config's array and kept in _tmons for
            // resetCam.
            if (_tenKises_[i].batchIndex==0 || _tenKises_[i].batchIndex==-1)
            {
                _tenKises_[i].batchIndex = -1;
                _tmons.Add(_tenKises_[i]);
            }
        }
        // Registered before enter_dungeon is dispatched, so the mode change that follows reaches
        // modeChangeHandler.
        MvcEventDispatcher.instance.addEventListener("game_mode_change", modeChangeHandler, false);
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, new object[] { 1, DungeonType.DramaDungeon }));
    }

    /// <summary>
    /// Ignores changes to any mode but Dungeon; on that one it shows the overlay, stops listening,
    /// gives the dungeon a reward record of two null hero slots and an empty goods list, and starts
    /// the first step.
    /// </summary>
    private void modeChangeHandler(EventBase eb)
    {
        EventSimpleParam es = eb as EventSimpleParam;
        GameMode gm = (GameMode)es.dObjParams["new"];
        if (gm == GameMode.Dungeon)
        {
            _guidObj.SetActive(true);
            MvcEventDispatcher.instance.removeEventListener("game_mode_change", modeChangeHandler);
            List<object> my_vars = new List<object>();
            my_vars.Add((int)0);
            HeroData[] tempData = new HeroData[2];
            List<GoodsChangeData> tempData2 = new List<GoodsChangeData>();
            my_vars.Add(tempData);
            my_vars.Add(tempData2);
            DungeonSceneMan.instance.rewardData = new DungeonRewardData(tempData, tempData2);
            goNextStep();
        }
    }

    /// <summary>
    /// Advances to the next step and acts on its type. Types 1 and 8 move on at once by calling
    /// goNextStep again; 2, 3, 6, 7, 9 and 11 register something whose handler calls it later; type
    /// 10 moves on after its command except beginboss; type 5 does nothing, so the guide waits
    /// there.
    /// </summary>
    void goNextStep()
    {
        try
        {
            // Stops the chain when finishGuid has already cleared _isGuiding.
            if (!_isGuiding)
            {
                return;
            }
            
            
            _curStepIdx++;
            _curStep = GameData.instance.configData.getGuidStep(_curGuid.id, _curStepIdx);

            // Looked up only to learn whether the current step is the last; for guide ids of 4 and
            // above MainQuestControl.shouldFinish is raised before that step runs.
            GuidStepConfig nextStep = GameData.instance.configData.getGuidStep(_curGuid.id, _curStepIdx+1);
            Debug.Log("cur guid step :" + _curStepIdx + " type:" + (_curStep != null ? _curStep.type : 0));
            showTip(0);


            if (nextStep == null && _curGuid.id >= 4)
            {
                MainQuestControl.instance.shouldFinish = true;
            }

            // A missing step means the list is exhausted; e.g. a guide with three steps gets here
            // on the fourth call.
            if (_curStep == null)
            {
                finishGuid();
                return;
            }
            showTip(_curStep.tipIdx);
            // Applies the step's shield mode without a target first; type 7 and 11 steps later fit
            // it around their button.
            setShield(null, _curStep.shield);
            // sendFinish reports the guide to the server partway through; a forceFinishEvent then
            // ends the guide early through forceFinish, and evtName keeps it so finishGuid can
            // drop the listener.
            if (_curStep.sendFinish == 1)
            {
                sendOK(_curGuid.id);
                if (!string.IsNullOrEmpty(_curStep.forceFinishEvent))
                {
                    evtName = _curStep.forceFinishEvent;
                    MvcEventDispatcher.instance.addEventListener(_curStep.forceFinishEvent, forceFinish, false);
                }
            }
            // Type 1 changes an object and continues at once: pName active shows or hides the
            // path, alpha sets the joystick colors' alpha to 0 for pValue 0 and to 1 otherwise. A
            // missing object only logs.
            if (_curStep.type == 1)
            {
                GameObject go = findWithoutUnActive(_curStep.path);
                // The active case needs no found object here, because setObjectActive can also
                // reach a hidden one through _unActiveObj.
                if (go == null && _curStep.pName != "active")
                {
                    Debug.Log("can not find guid btn :" + _curStep.path);
                }
                else if (_curStep.pName == "active")
                {
                    setObjectActive(_curStep.path, _curStep.pValue[0] == "true");
                }
                else if (_curStep.pName == "alpha")
                {
                    EasyJoystick ej = go.GetComponent<EasyJoystick>();
                    if (ej != null)
                    {
                        float alpha = 1;
                        if (_curStep.pValue[0] == "0")
                        {
                            alpha = 0;
                        }

                        ej.areaColor.a = alpha;
                        ej.touchColor.a = alpha;
                    }
                }
                goNextStep();
            }
            else if (_curStep.type == 2)
            {
                // Type 2 opens the dialog window with the step's lines and waits for
                // dialog_finish; topDialogHandler lifts the window's panel once loaded.
                MvcEventDispatcher.instance.addEventListener("dialog_finish", dialogFinishHandler, false);
                UIManager.instance.loadWindow("pre_ui_dialog_ui", _curStep.dialog, new UIManager.LoadedWindowHandler(topDialogHandler), null, true, true, 0.5f, UILayer.WindowLayer.Top);
            }
            else if (_curStep.type == 3)
            {
                // Type 3 waits for the configured event; eventHandler decides whether its
                // parameters match.
                evtName2 = _curStep.eventName;
                MvcEventDispatcher.instance.addEventListener(_curStep.eventName, eventHandler, false);
            }
            else if (_curStep.type == 5)
            {

            }
            else if (_curStep.type == 6)
            {
                // Type 6 polls every 0.1 seconds with no limit until checkRange sees the hero
                // inside the target circle.
                TimerUtil.instance.registRepeatFunc(checkRange, 0.1f, -1);
            }
            else if (_curStep.type == 7)
            {
                // If the step's window is already open the step counts as done and the guide moves
                // on.
                if(!string.IsNullOrEmpty(_curStep.openUI))
                {
                    WindowBase wb = UIManager.instance.getWiondowBase(_curStep.openUI);
                    if(wb!=null && wb.isOpen)
                    {
                        goNextStep();
                        return;
                    }
                }

                GameObject target = null;

                if (target == null)
                {
                    target = findWithoutUnActive(_curStep.path);
                }

                btnGo = target;
                if (target == null)
                {
                    SimpleDebug.Warning("can not find target , path:" + _curStep.path);
                }

                // For main UI buttons the parent's slide tween is jumped to its end so the bounds
                // measured next are final, then the unlock effect plays at the button with
                // unLockBtn as its callback.
                if (_curStep.path.Contains("pre_ui_main"))
                {
                    TweenPosition tp = target.transform.parent.GetComponent<TweenPosition>();
                    if (tp != null)
                    {
                        tp.ResetToBeginning();
                        tp.tweenFactor = 1;
                        tp.Sample(1, true);
                        tp.transform.localPosition = tp.to;
                    }

                    Bounds bb2 = NGUIMath.CalculateAbsoluteWidgetBounds(target.transform);
                    UIManager.instance.mainUI.jiesuo.transform.position = bb2.center;
                    TransformUtil.playParticle(UIManager.instance.mainUI.jiesuo, 1.5f, unLockBtn);
                }
                // Removing btnClickHandler once per delegate in the list clears any earlier
                // subscriptions of it, so the single += below leaves exactly one and a click
                // advances only one step.
                if (UIEventListener.Get(target).onClick != null)
                {
                    System.Delegate[] ds = UIEventListener.Get(target).onClick.GetInvocationList();
                    if (ds != null)
                    {
                        for (int i = ds.Length - 1; i >= 0; i--)
                        {
                            UIEventListener.Get(target).onClick -= btnClickHandler;
                        }
                    }
                }
                
                UIEventListener.Get(target).onClick += btnClickHandler;
                // The tip is centred on the button; with tipBind 1 it is reparented under the
                // button's parent so it moves with it, until showTip moves it back.
                if (_curStep.tipIdx != 0)
                {
                    GameObject tp = _tips[_curStep.tipIdx];
                    Bounds bb = NGUIMath.CalculateAbsoluteWidgetBounds(target.transform);
                    tp.transform.position = bb.center;
                    if (_curStep.tipBind == 1)
                    {
                        tp.transform.parent = target.transform.parent;
                    }

                    Transform[] ts = TransformUtil.getChildsByPreName(tp.transform, "info", 0);
                    // pValue[0] selects which info child is shown and pValue[1] is the text
                    // written to every info child; e.g. "1" shows only the second one.
                    if (_curStep.pValue.Length > 0)
                    {
                        int idx = System.Convert.ToInt32(_curStep.pValue[0]);
                        for (int i = 0; i < ts.Length; i++)
                        {
                            ts[i].Find("mes").GetComponent<UILabel>().text = _curStep.pValue[1];
                            ts[i].gameObject.SetActive(idx == i);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < ts.Length; i++)
                        {
                            ts[i].gameObject.SetActive(false);
                        }
                    }
                }

                // A forced or shielded step refits shield and tip to the button every 0.1 seconds,
                // since the button can move; btnClickHandler stops this timer.
                if ((_curStep.pValue.Length >= 1 && _curStep.pValue[0] == "force") || _curStep.shield != 0)
                {
                    TimerUtil.instance.registRepeatFunc(setGoBtnShield, 0.1f, -1);
                    setShield(target, _curStep.shield);
                }
                
            }
            else if (_curStep.type == 8)
            {
                // pause pauses the dungeon and any other value resumes it; both continue
                // immediately.
                if (_curStep.pValue[0] == "pause")
                {
                    DungeonSceneMan.instance.pauseGame();
                    goNextStep();
                }
                else
                {
                    DungeonSceneMan.instance.resumeGame();
                    goNextStep();
                }
            }
            else if (_curStep.type == 9)
            {
                // Type 9 waits range[0] seconds through a single-call timer, then delayHandler
                // continues.
                TimerUtil.instance.registRepeatFunc(delayHandler, _curStep.range[0], 1);
            }
            else if (_curStep.type == 10)
            {
                cmd();
            }
            else if (_curStep.type == 11)
            {
                 // Type 11 fits shield and tip like type 7 but waits for a click on the tip
                 // itself, handled by infoClick, not on the target.
                 btnGo = findWithoutUnActive(_curStep.path);
                 if (btnGo == null)
                 {
                     Debug.LogWarning("can not find path " + _curStep.path);
                 }

                setGoBtnShield();

                GameObject tp = _tips[_curStep.tipIdx];
                Transform[] ts = TransformUtil.getChildsByPreName(tp.transform, "info", 0);
                int idx = System.Convert.ToInt32(_curStep.pValue[0]);
                for (int i = 0; i < ts.Length; i++)
                {
                    ts[i].Find("mes").GetComponent<UILabel>().text = _curStep.pValue[1];
                    ts[i].gameObject.SetActive(idx == i);
                }
                tp.GetComponent<UIEventListener>().onClick = infoClick;
                TimerUtil.instance.registRepeatFunc(setGoBtnShield, 0.1f, -1);
            }
        }
        catch (System.Exception e)
        {
            error = true;
            destroy();
            Debug.LogError("guid error:" + e.Message);
        }
    }

    /// <summary>
    /// Pauses the dungeon on every call and moves on once it has run _pauseTime times; with the
    /// starting value of 1 the first call continues.
    /// </summary>
    void pauseAgain()
    {
        DungeonSceneMan.instance.pauseGame();
        _pauseTime--;
        if (_pauseTime <= 0)
        {
            goNextStep();
        }
    }

    /// <summary>
    /// Stops the refit timer before advancing, because setGoBtnShield reads _curStep, which is
    /// about to change.
    /// </summary>
    void infoClick(GameObject go)
    {
        TimerUtil.instance.unregistRepeatFunc(setGoBtnShield);
        goNextStep();
    }

    /// <summary>
    /// Runs the command named by the step's path; named branches stage the battle, the camera and
    /// the player, and any other name goes to MainMapControl.parseCMD. Every branch except
    /// beginboss ends in goNextStep.
    /// </summary>
    void cmd()
    {
        if (_curStep.path == "callfriend")
        {
            // callfriend gives the dungeon two fixed friend heroes with their default weapons and
            // summons them.
            HeroData tmp = new HeroData(1202, 1, 1, 1202, 0);
            tmp.initWeapons();
            HeroData tmp2 = new HeroData(1204, 1, 1, 1204, 0);
            tmp2.initWeapons();
            DungeonSceneMan.instance._friendHeroData = new List<HeroData>() { tmp, tmp2 };
            DungeonSceneMan.instance.callFriend();
        }
        else if (_curStep.path == "resetCam")
        {
            // resetCam makes the team 1 monsters inert and hate-free, then spawns the three _ids
            // at the first three _tmons entries, slots 0 and 1 in team 0 and slot 2 in team 1.
            _tmpHat = new List<ActionBase>();
            for (int i = 0; i < DungeonSceneMan.instance.teams[1].mons.Count; i++)
            {
                DungeonSceneMan.instance.teams[1].mons[i].isDady = true;
                DungeonSceneMan.instance.teams[1].mons[i].ignoreHate = true;
            }
            for (int i = 0; i < _ids.Length; i++)
            {
                Vector3 tPos = TransformUtil.float3toVector3(_tmons[i].enemyPosition);
                Vector3 tRot = TransformUtil.float3toVector3(_tmons[i].enemyRotation);
                Debug.Log(tRot);
                int teamid;
                
                if (i >= 2)
                {
                    teamid = 1;
                }
                else
                {
                    teamid = 0;
                }
                ActionBase monAc = DungeonSceneMan.instance.createEnemyAt(_ids[i], teamid, tPos, tRot, 0, 1);
                if (monAc is HeroAction)
                {
                    // Spawned heroes get AI config 2 and leave their team's hero list until
                    // beginboss adds them back.
                    HeroAction _tHa = monAc as HeroAction;
                    _tHa.ai = GameData.instance.configData.getAIConfig(2);
                    DungeonSceneMan.instance.teams[teamid].heros.Remove(_tHa);
                }
                monAc.isDady = true;
                _tmpHat.Add(monAc);
            }

            GameCameraAction tpCa = DungeonSceneMan.instance.worldCamera.GetComponent<GameCameraAction>();
            tpCa._moveSpeed = 0.5f;
            tpCa.Distance = 13;

            // The player's actor is taken out of team 0, destroyed and recreated at the same
            // position.
            Vector3 pos = DungeonSceneMan.instance.curHeroAction.transform.position;
            DungeonSceneMan.instance.teams[0].Remove(DungeonSceneMan.instance.curHeroAction);
            MonoBehaviour.Destroy(DungeonSceneMan.instance.curHeroAction.gameObject);
            DungeonSceneMan.instance.initActorAt(pos);

            // Pauses every spawned actor and drops it from its team list until beginboss.
            delayPause();

            tpCa.GetComponent<TweenPosition>().resetToPlay();
        }
        else if (_curStep.path == "resetCam2")
        {
            // resetCam2 returns the camera to following the hero at 35 degrees pitch and distance
            // 14 and stops the staging tween.
            GameCameraAction tpCa = DungeonSceneMan.instance.worldCamera.GetComponent<GameCameraAction>();
            tpCa.enabled = true;
            tpCa.setFollow(DungeonSceneMan.instance.curHeroAction.transform);
            tpCa.transform.eulerAngles = new Vector3(35, tpCa.transform.eulerAngles.y, tpCa.transform.eulerAngles.z);
            tpCa.Distance = 14f;
            DungeonSceneMan.instance.worldCamera.GetComponent<TweenPosition>().enabled = false;

            if (DungeonSceneMan.instance.curHeroAction)
            {
                OutScreenEnemyIndicator currHeroOutIndicator = DungeonSceneMan.instance.curHeroAction.gameObject.GetComponent<OutScreenEnemyIndicator>();
                if(currHeroOutIndicator)
                {
                    // Children named pos under the root object guid become extra targets of the
                    // hero's off-screen indicator.
                    GameObject guidObj2 = GameObject.Find("/guid");
                    if(guidObj2)
                    {
                        currHeroOutIndicator.otherObjs.AddRange(TransformUtil.getChildsByPreName(guidObj2.transform, "pos", 0));
                    }
                }
            }
        }
        else if (_curStep.path == "fllow")
        {
            // A value of -1 follows the hero and wakes the team 1 monsters; another value is an id
            // from _ids, followed through its _tmpHat slot, e.g. 10005 maps to slot 1. Ids not in
            // _ids are ignored.
            int monId = System.Convert.ToInt32(_curStep.pValue[0]);
            GameCameraAction tpCa = DungeonSceneMan.instance.worldCamera.GetComponent<GameCameraAction>();
            tpCa._moveType = 1;
            if (monId == -1)
            {
                tpCa.setFollow(DungeonSceneMan.instance.curHeroAction.center);
                tpCa._strengSpeed = 12;
                for (int i = 0; i < DungeonSceneMan.instance.teams[1].mons.Count; i++)
                {
                    DungeonSceneMan.instance.teams[1].mons[i].isDady = false;
                    DungeonSceneMan.instance.teams[1].mons[i].ignoreHate = false;
                }
            }
            else
            {
                monId = System.Array.IndexOf(_ids, monId);
                if (monId >= 0 && _tmpHat[monId] != null)
                {
                    tpCa.setFollow(_tmpHat[monId].center);
                }
            }
        }
        else if (_curStep.path == "beginboss")
        {
            // beginboss returns every spawned actor to its team, resumes it, points slot 0 at the
            // hero and slots 1 and 2 at slot 0, then waits on checkMonHP instead of moving on.
            for (int i = 0; i < _tmpHat.Count; i++)
            {
                int teamid;
                if (i >= 2)
                {
                    teamid = 1;
                }
                else
                {
                    teamid = 0;
                }

                if (_tmpHat[i] is HeroAction)
                {
                    DungeonSceneMan.instance.teams[teamid].heros.Add(_tmpHat[i] as HeroAction);
                }
                else
                {
                    DungeonSceneMan.instance.teams[teamid].mons.Add(_tmpHat[i] as MonAction);
                }

                _tmpHat[i].isDady = false;
                _tmpHat[i].resume();
            }
            _tmpHat[0].setTargetEnemy(DungeonSceneMan.instance.curHeroAction.cachTransform);
            _tmpHat[1].setTargetEnemy(_tmpHat[0].cachTransform);
            _tmpHat[2].setTargetEnemy(_tmpHat[0].cachTransform);
            GuidControl.canguidDngFinish = true;
            TimerUtil.instance.registRepeatFunc(checkMonHP, 0.1f, -1);
            return;
        }
        else if (_curStep.path == "beginboss2")
        {
            // beginboss2 removes the slot 2 monster with its effect, restores the loadout saved in
            // createdHandler, drops the temporary funnel and wing, and resumes the dungeon.
            if (_tmpHat[2] != null)
            {
                DungeonSceneMan.instance.teams[1].mons.Remove(_tmpHat[2] as MonAction);
                (_tmpHat[2] as MonAction).playeBorEffect();
                MonoBehaviour.Destroy(_tmpHat[2].gameObject);
            }
            GameData.instance.myPlayer.role.curSkill = _lastSkills;
            GameData.instance.myPlayer.role.weapons = _lastWeapons;
            GameData.instance.myPlayer.role.funnelRemoveById(2007);
            GameData.instance.myPlayer.role.removeWing(201);
            GameData.instance.myPlayer.role.curFunnelServerId = 0;
            GameData.instance.myPlayer.role.currWingId = 0;
            DungeonSceneMan.instance.resumeGame();
        }
        else if (_curStep.path == "dngdialog")
        {
            // Copies the step's dialog lines for the dialog shown before a dungeon.
            DialogUI._chatBeforDungeon = new List<string[]>(_curStep.dialog);
        }
        else if (_curStep.path == "batch")
        {
            int batchIdx = System.Convert.ToInt32(_curStep.pValue[0]);
            DungeonSceneMan.instance.dungeonControl.spanBatchIdx(batchIdx, false);
        }
        else if (_curStep.path == "camshow")
        {
            if (MainMapControl.instance.mainCamera != null)
            {
                MainMapControl.instance.mainCamera.gameObject.SetActive(true);
            }
        }
        else
        {
            MainMapControl.parseCMD(_curStep.path);
        }
        goNextStep();
    }

    /// <summary>
    /// Polled every 0.1 seconds after beginboss. When slot 2 compares equal to null or its health
    /// is at or below 30 percent, e.g. 300 of 1000, it stops polling, pauses the dungeon and moves
    /// on.
    /// </summary>
    void checkMonHP()
    {

        if (_tmpHat[2] == null)
        {
            TimerUtil.instance.unregistRepeatFunc(checkMonHP);
            DungeonSceneMan.instance.pauseGame();
            goNextStep();
        }
        else
        {
            // The float casts keep the ratio from becoming integer division, which would give 0
            // for any health below the maximum.
            if ((float)_tmpHat[2].hp / (float)_tmpHat[2].hpMax <= 0.3f)
            {
                TimerUtil.instance.unregistRepeatFunc(checkMonHP);
                DungeonSceneMan.instance.pauseGame();
                goNextStep();
            }
        }
    }

    void delayPause()
    {
        for (int i = 0; i < _tmpHat.Count; i++)
        {
            _tmpHat[i].pause();
            if (_tmpHat[i] is HeroAction)
            {
                // Each actor is removed from the list of its own teamid.
                DungeonSceneMan.instance.teams[_tmpHat[i].teamid].heros.Remove(_tmpHat[i] as HeroAction);
            }

            if (_tmpHat[i] is MonAction)
            {
                DungeonSceneMan.instance.teams[_tmpHat[i].teamid].mons.Remove(_tmpHat[i] as MonAction);
            }
        }
    }


    /// <summary>
    /// Unlocks the main UI button named by the guide's lockBtn.
    /// </summary>
    void unLockBtn()
    {
        UIManager.instance.mainUI.setBtnLock(_curGuid.lockBtn, false);
    }

    /// <summary>
    /// Refits tip and shield to btnGo from the current step; runs once directly in type 11 and then
    /// from the repeat timer.
    /// </summary>
    void setGoBtnShield()
    {
        if (_curStep.tipIdx != 0)
        {
            GameObject tp = _tips[_curStep.tipIdx];
            Bounds bb = NGUIMath.CalculateAbsoluteWidgetBounds(btnGo.transform);
            tp.transform.position = bb.center;
            if (_curStep.tipBind == 1)
            {
                tp.transform.parent = btnGo.transform.parent;
            }
        }

        setShield(btnGo, _curStep.shield);
    }

    void delayHandler()
    {
        goNextStep();
    }

    /// <summary>
    /// Stops the refit timer and unhooks itself from the clicked button before advancing, so a
    /// second click on this button does nothing.
    /// </summary>
    void btnClickHandler(GameObject go)
    {
        TimerUtil.instance.unregistRepeatFunc(setGoBtnShield);
        UIEventListener.Get(go).onClick -= btnClickHandler;
        goNextStep();
    }

    /// <summary>
    /// Measures on the ground plane, using the hero's x and z, to the point range[0], range[1] with
    /// radius range[2]; e.g. a hero at (3, 4) is 5 from (0, 0) and passes for any radius of 5 or
    /// more.
    /// </summary>
    void checkRange()
    {
        // Removes itself once the guide has ended by any path.
        if (!_isGuiding)
        {
            TimerUtil.instance.unregistRepeatFunc(checkRange);
            return;
        }

        if (DungeonSceneMan.instance.curHeroAction != null)
        {
            Vector2 pos = new Vector2(DungeonSceneMan.instance.curHeroAction.transform.position.x, DungeonSceneMan.instance.curHeroAction.transform.position.z);
            float tdis = Vector2.Distance(new Vector2(_curStep.range[0], _curStep.range[1]), pos);
            if (tdis <= _curStep.range[2])
            {
                TimerUtil.instance.unregistRepeatFunc(checkRange);
                goNextStep();
            }
        }
    }

	/// <summary>
	/// pValue holds name and value pairs compared as strings; the step finishes only when every
	/// pair is present and equal, e.g. {"id", "3"} accepts an event whose id prints as 3. Without
	/// pValue, or for an event that is not an EventSimpleParam, any occurrence finishes it.
	/// </summary>
	void eventHandler(EventBase eb){

        bool finish = true;
        if (_curStep.pValue != null && _curStep.pValue.Length > 0)
        {
            EventSimpleParam es = eb as EventSimpleParam;
            if (es != null)
            {
                Debug.Log(es.dObjParams);

                for (int i = 1; i < _curStep.pValue.Length; i += 2)
                {
                    if (es != null && es.dObjParams.ContainsKey(_curStep.pValue[i-1]))
                    {
                        if(es.dObjParams[_curStep.pValue[i - 1]].ToString() != _curStep.pValue[i])
                        {
                            finish = false;
                            break;
                        }
                    }
                    else
                    {
                        finish = false;
                        break;
                    }
                }
            }
        }

        if (finish)
        {
            // Unregistered by the event's own type, which is the name goNextStep registered.
            MvcEventDispatcher.instance.removeEventListener(eb.type, eventHandler);
            goNextStep();
        }
		
	}

    void topDialogHandler(WindowBase wb, object info)
    {
        UIManager.instance.addTopPanel(wb.panel);
    }

    /// <summary>
    /// Removes its listener before advancing so a following dialog step registers one afresh.
    /// </summary>
    void dialogFinishHandler(EventBase eb){
        MvcEventDispatcher.instance.removeEventListener("dialog_finish", dialogFinishHandler);
		goNextStep();
	}

    /// <summary>
    /// Ends the guide if it is still running, then completes main quest guidance when shouldFinish
    /// has been raised.
    /// </summary>
    void forceFinish(EventBase eb)
    {
        MvcEventDispatcher.instance.removeEventListener(eb.type, forceFinish);
        if (_isGuiding)
        {
            finishGuid();
        }
        if (MainQuestControl.instance.shouldFinish)
        {
            MainQuestControl.instance.guidFinish();
        }
    }

    /// <summary>
    /// Removes every listener, the click hook and all three repeat timers a step may have left,
    /// hides the overlay, then reports by guide id: 5 sends the current quest and the guide id, 4
    /// and above leave it to MainQuestControl, lower ids go through sendOK.
    /// </summary>
    void finishGuid()
    {
        MvcEventDispatcher.instance.removeEventListener("dialog_finish", dialogFinishHandler);
        if (!string.IsNullOrEmpty(evtName))
        {
            MvcEventDispatcher.instance.removeEventListener(evtName, forceFinish);
        }

        if (!string.IsNullOrEmpty(evtName2))
        {
            MvcEventDispatcher.instance.removeEventListener(evtName2, eventHandler);
        }

        if (btnGo != null)
        {
            UIEventListener.Get(btnGo).onClick -= btnClickHandler;
        }
        

        TimerUtil.instance.unregistRepeatFunc(checkRange);
        TimerUtil.instance.unregistRepeatFunc(setGoBtnShield);
        TimerUtil.instance.unregistRepeatFunc(checkMonHP);

        Debug.Log("finish guid " + _curGuid.id);
        _guidObj.SetActive(false);
        _isGuiding = false;
        _finish = true;
        if (_curGuid.id == 5)
        {
            if (GameData.instance.myPlayer.currQuestData.config != null)
            {
                GameData.instance.myPlayer.currQuestData.isGuid = true;
                NetManager.instance.sendProtoParams(624u, GameData.instance.myPlayer.currQuestData.config.id);
                NetManager.instance.sendProtoParams(7u, _curGuid.id);
            }
        }
        else if (_curGuid.id >= 4)
        {
            MainQuestControl.instance.shouldFinish = true;
        }
        else
        {
            sendOK(_curGuid.id);
        }

        // Recorded after _isGuiding is cleared, so addFinishGuid also asks GuidControl to check
        // for the next guide.
        addFinishGuid(_curGuid.id);
    }

    /// <summary>
    /// Adds gid to the finished list only once; when no guide is running it calls
    /// GuidControl.checkGuid, which can start another.
    /// </summary>
    public void addFinishGuid(int gid)
    {
        if (!GameData.instance.myPlayer._finishGuids.Contains(gid))
        {
            GameData.instance.myPlayer._finishGuids.Add(gid);
        }
        if (!_isGuiding)
        {
            GuidControl.instance.checkGuid();
        }
    }

    /// <summary>
    /// Does nothing for an already finished guide. Guide 1 restores the saved loadout, drops the
    /// temporary funnel and wing, stores the fighting power, reports, and places the player on the
    /// main map at the first NPC's position; other ids are only reported.
    /// </summary>
    void sendOK(int gid)
    {
        if (!GameData.instance.myPlayer._finishGuids.Contains(gid))
        {
            if (gid == 1)
            {
                GameData.instance.myPlayer.role.curSkill = _lastSkills;
                GameData.instance.myPlayer.role.weapons = _lastWeapons;
                GameData.instance.myPlayer.role.funnelRemoveById(2007);
                GameData.instance.myPlayer.role.removeWing(201);
                GameData.instance.myPlayer.role.curFunnelServerId = 0;
                GameData.instance.myPlayer.role.currWingId = 0;
                UIUtil._lastFight = GameData.instance.myPlayer.role.fightPow;

                NetManager.instance.sendProtoParams(7u, 1);
                MainMapControl.instance.initMainPlayer();
                NpcConfig npcConfig = GameData.instance.configData.mainMap[0];
                MainMapControl.instance.mainPlayer.setXY(npcConfig.pos[0], npcConfig.pos[2], 0.1f);
                MapProtoHandler.sendMapEnter();
                DungeonSceneMan.instance.autoBatch = true;
                if (MainMapControl.instance.mainCamera != null)
                {
                    MainMapControl.instance.mainCamera.gameObject.SetActive(true);
                }
            }
            else
            {
                NetManager.instance.sendProtoParams(7u, gid);
            }
        }
    }

    /// <summary>
    /// Scrolls the view holding btn so btn is centred: the panel moves opposite the button's local
    /// position and the clip offset shifts by the same change, axes the view cannot scroll stay
    /// put, and the view is then restricted within bounds.
    /// </summary>
    void setBtnCenter(UIPanel panel, Transform btn)
    {
        UIScrollView ui = null;
        if (panel != null)
        {
            ui = panel.GetComponent<UIScrollView>();
        }

        if (ui == null)
        {
            ui = NGUITools.FindInParents<UIScrollView>(btn);
        }

        if (ui == null)
        {
            Debug.LogWarning("can not find scrollview in parent");
            return;
        }

        panel = ui.GetComponent<UIPanel>();
        // E.g. a button at panel-local (120, -40) puts the panel at (-120, 40), and clipOffset
        // moves by the opposite of that change so clipping stays over the same content.
        Vector3 pos = -panel.cachedTransform.InverseTransformPoint(btn.position);
        if (!ui.canMoveHorizontally) pos.x = panel.cachedTransform.localPosition.x;
        if (!ui.canMoveVertically) pos.y = panel.cachedTransform.localPosition.y;
        Vector3 offset = pos - panel.cachedTransform.localPosition;
        Vector2 co = panel.clipOffset;
        co.x -= offset.x;
        co.y -= offset.y;
        panel.cachedTransform.localPosition = pos;
        panel.clipOffset = co;
        ui.RestrictWithinBounds(true);
    }

    public void destroy()
    {
        if (_guidObj != null)
        {
            MonoBehaviour.Destroy(_guidObj);
        }
    }

    /// <summary>
    /// Shows or hides the object at path, remembering hidden ones by path since GameObject.Find
    /// cannot return them, and forgetting them when shown again. Returns the object, or null after
    /// a warning.
    /// </summary>
    GameObject setObjectActive(string path, bool state)
    {
        if (_unActiveObj == null)
        {
            _unActiveObj = new Dictionary<string, GameObject>();
        }
        GameObject tgo = findWithoutUnActive(path);
        if (tgo == null && _unActiveObj.ContainsKey(path))
        {
            tgo = _unActiveObj[path];
        }
        if (tgo != null)
        {
            tgo.SetActive(state);
            
            if (state)
            {
                _unActiveObj.Remove(path);
            }
            else
            {
                _unActiveObj[path] = tgo;
            }
        }
        else
        {
            SimpleDebug.Warning("can not find btn :" + _curStep.path);
        }

        return tgo;
    }

    /// <summary>
    /// Finds an object even if it is inactive, as long as its root is active: GameObject.Find tries
    /// the full path, then the name before the first slash is found and the rest resolved with
    /// Transform.Find, which also searches inactive children. E.g. /ui/panel/btn finds ui, then
    /// panel/btn under it; a path with no further slash returns null.
    /// </summary>
    GameObject findWithoutUnActive(string path)
    {
        GameObject tgo = GameObject.Find(path);
        if (tgo != null)
        {
            return tgo;
        }

        if (path[0] == '/')
        {
            path = path.Substring(1);
        }

        if (path.IndexOf('/') < 0)
        {
            return null;
        }

        string fs = path.Substring(0, path.IndexOf('/'));
                
        GameObject go = GameObject.Find(fs);
        if (go != null)
        {
            Transform res = go.transform.Find(path.Substring(path.IndexOf('/') + 1));
            if (res)
            {
                return res.gameObject;
            }
            else
            {
                return null;
            }
            
        }
        
        return null;
    }

}
