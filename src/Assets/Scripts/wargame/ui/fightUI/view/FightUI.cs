/*
 * Runs the heads-up display for a fight scene. Awake caches child widgets by fixed paths and wraps
 * the hero and skill slots. initByModle then shows or hides each section for the dungeon type in
 * DungeonSceneMan.instance.curType and subscribes to "hero_hurt". Each frame in the FIGHT state,
 * Update feeds joystick input, refreshes skill cooldowns and the boss life bar, and redraws the
 * PvP clock. All panel buttons go through btnHandler, which dispatches fight_stop, fight_continue
 * or fight_quit events. Most methods read DungeonSceneMan.instance.curHeroAction as the hero being
 * controlled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class FightUI : MonoBehaviour {
	/// <summary>
	/// Hero portrait slots, built in Awake from the "leftTop" children whose names start with
	/// "hero". Slot 0 is bound to the current hero action by initCurActionState and updateHeroHP.
	/// </summary>
	private List<HeroState> _heros;
	private HeroState[][] _herosPVP;
	private UIProgressBar _pvpBar0;
	private UIProgressBar _pvpBar1;
	private UILabel _pTime;

	private Transform _pvpTop;
	private UISprite _pTop1;
	private UISprite _pTop2;

	private UISprite _red1;
	private UISprite _red2;
	
	private UILabel _fightName;
	private UILabel _fightPart;
	private UILabel _curFightNum;
	private UILabel _remainTime;

	private UILabel _moneyCollectNum;
	public UILabel moneyCollectNum {
		get {
			return this._moneyCollectNum;
		}
		set{
			this._moneyCollectNum = value;
		}
	}

	private UISprite _moneyFlyObj;
	public UISprite moneyFlyObj {
		get {
			return this._moneyFlyObj;
		}
	}
	
	private GameObject _sceneDropTips;
	private GameObject _sceneDropLayer;
	public UILabel remainTime{
		get{
			return this._remainTime;
		}
	}
	private UIButton _pauseBtn;
	private List<SkillBtn> _skillBtns;
	private GameObject _pausePanel;
	private UIButton _backBtn;
	private UIButton _configBtn;
	private UIButton _quitBtn;
	private UIButton _friendBtn;
	public UIButton friendBtn{
		get{
			return this._friendBtn;
		}
	}
	private EasyJoystick dirJoystick;
	private EasyJoystick _shootJoystick;
	private float _gunCDTime = 3f;

    private HeroAction action;
	private int curShootIdx;
	private HeroState _curFightHero;

	public GameObject _templeTimeObj;
	public UILabel _templeTime;
	public UILabel _templeTimeSp;
	public UILabel _templeWave;
	public Transform _spObj;
	public Transform _pInfosObj;
	public GameObject _defBarObj;
	public UIProgressBar _shuijingbar;
	public Transform[] _tips;
	public GameObject _flagObj;

	private Transform _strikeReward;
	public Transform strikeReward{
		get{
			return this._strikeReward;
		}
	}

	private UILabel _activityTarget;
	public UILabel activityTarget{
		get{
			return this._activityTarget;
		}
	}

	private GameObject _joyGameObj;
	
	/// <summary>
	/// Paths looked up with transform.Find(...).gameObject or GetComponent must exist in the prefab
	/// layout. Only the getComponentByPath lookups return null when the path is missing.
	/// </summary>
	private void Awake(){
        VirtualScreen.instance.ComputeScreen();
		
		this._heros = new List<HeroState>();
		this._skillBtns = new List<SkillBtn>();
		
		this.dirJoystick = getComponentByPath<EasyJoystick>( this.transform,"dirJoyStick" );
		_shootJoystick = getComponentByPath<EasyJoystick>( this.transform,"shootJoyStick" );
		_friendBtn = getComponentByPath<UIButton>( this.transform,"rightBottom/friendBtn" );
		
		_pausePanel = transform.Find( "pausePanel" ).gameObject;
		this._backBtn = getComponentByPath<UIButton>( _pausePanel.transform,"backBtn" );
		this._configBtn = getComponentByPath<UIButton>( _pausePanel.transform,"configBtn" );
		this._quitBtn = getComponentByPath<UIButton>( _pausePanel.transform,"quitBtn" );
		this._pauseBtn = getComponentByPath<UIButton>( this.transform,"rightTop/pauseBtn" );
		
		this._fightName = getComponentByPath<UILabel>( this.transform,"top/fightName" );
		this._fightPart = getComponentByPath<UILabel>( this.transform,"top/fightPart" );
		
		this._pTop1 = getComponentByPath<UISprite>( this.transform,"pvp/top/p1" );
		this._pTop2 = getComponentByPath<UISprite>( this.transform,"pvp/top/p2" );
		this._pTime = getComponentByPath<UILabel>( this.transform,"pvp/top/pTime" );

		
		
		this._xueClip = getComponentByPath<AudioSource>( this.transform,"xue" );
		_red1 = getComponentByPath<UISprite>( this.transform,"xue/red1" );
		_red2 = getComponentByPath<UISprite>( this.transform,"xue/red2" );
		
		_flagObj = transform.Find( "flag" ).gameObject;
	
		_templeTimeObj = transform.Find( "rightTop/templeTimeObj" ).gameObject;
		_templeTime = transform.Find( "rightTop/templeTimeObj/templeTime" ).GetComponent<UILabel>();
		_spObj = transform.Find( "rightTop/templeTimeObj/spObj" );
		_pInfosObj = transform.Find( "rightTop/templeTimeObj/pInfos" );
		_templeTimeSp = transform.Find( "rightTop/templeTimeObj/spObj/templeTimeSp" ).GetComponent<UILabel>();
		_templeWave = transform.Find( "rightTop/templeTimeObj/templeWave" ).GetComponent<UILabel>();
		_defBarObj = transform.Find( "bottom/defBar" ).gameObject;
		_shuijingbar = transform.Find( "bottom/defBar/shuijingbar" ).GetComponent<UIProgressBar>();
		// These bars are templates, not live bars. They are hidden here and cloned per unit by
		// addHpBar, which picks one by its array index.
		_hpBars = TransformUtil.getChildComponentByPreName<UIProgressBar>( this.transform.Find("hpObj"), "hpBar" );
		_remainTime = transform.Find( "top/remainTime" ).GetComponent<UILabel>();
		
		// Tips stay hidden until playTip replays one of them.
		_tips = TransformUtil.getChildsByPreName( this.transform.Find("top/tipObj") ,"tip");
		
		for( int i = 0; i < _hpBars.Length; ++i ) {
			_hpBars[i].gameObject.SetActive( false );
		}
		this._hpBarLayer = this.transform.Find( "hpObj/hpBarLayer" ).gameObject;
		
		_sceneDropLayer = transform.Find( "sceneDropObj/sceneDropLayer" ).gameObject;
		_sceneDropTips = transform.Find( "sceneDropObj/tipsObj" ).gameObject;
		
		// The hurt flash deactivates itself when its tween ends, so each heroHurtHandler call
		// shows it only for one tween run.
		_red1.GetComponent<UITweener>().AddOnFinished( red1Finish );
	
		_pvpTop = this.transform.Find( "pvp/top" );
		_pvpBar0 = this.transform.Find( "pvp/top/pvpBar0" ).GetComponent<UIProgressBar>();
		_pvpBar1 = this.transform.Find( "pvp/top/pvpBar1" ).GetComponent<UIProgressBar>();
		
		this._moneyCollectNum = this.transform.Find( "top/moneyCollectNum" ).GetComponent<UILabel>();
		this._moneyFlyObj = this.transform.Find( "moneyFlyObj" ).GetComponent<UISprite>();

		for( int i = 0; i < _tips.Length; ++i ) {
			_tips[i].gameObject.SetActive( false );
		}
		
		_lifeBar = new LifeBar( this.transform.Find( "top/BossLifeBar" ) );
		_activityTarget = transform.Find( "top/fightTarget" ).GetComponent<UILabel>();
		_strikeReward = transform.Find( "top/strikeReward" );
		
		Transform[] heroTFs = TransformUtil.getChildsByPreName( this.transform.Find("leftTop"),"hero" );
		for ( int i = 0; i < heroTFs.Length; ++i ){
			this._heros.Add( new HeroState( heroTFs[i] ) );
		}
		
		Transform[] skillTFs = TransformUtil.getChildsByPreName( this.transform.Find("rightBottom"),"skill" );
		for ( int i = 0; i < skillTFs.Length; ++i ){
			this._skillBtns.Add( new SkillBtn( skillTFs[i] ) );
		}
		// The pause panel is drawn one depth above this panel, so it covers the HUD. It is then
		// moved under UIManager's uiParent, which is why it and its buttons are cached above,
		// before it leaves this transform.
		_pausePanel.GetComponent<UIPanel>().depth = this.GetComponent<UIPanel>().depth + 1;
		
        TransformUtil.changeUIParent(_pausePanel.transform, UIManager.instance.uiParent.transform);
        
		NGUITools.SetActive( _pausePanel, false );
		
		// All five buttons share one handler, which tells them apart by UIButton.current.
		EventDelegate.Add( this._pauseBtn.onClick,this.btnHandler );
		EventDelegate.Add( this._backBtn.onClick,this.btnHandler );
		EventDelegate.Add( this._configBtn.onClick,this.btnHandler );
		EventDelegate.Add( this._quitBtn.onClick,this.btnHandler );
		EventDelegate.Add( this._friendBtn.onClick,this.btnHandler );
		
		// RotationManager reads the shoot joystick, and Update advances it with
		// RotationManager.updateJoyStick on each fight frame.
		RotationManager.useJoyStick( this._shootJoystick );
		
		_joyGameObj = dirJoystick.gameObject;
		
		// The heartbeat clip is loaded once and kept stopped. heroHurtHandler starts it while the
		// hero's HP is low.
		_xueClip.clip = ResManager.instance.getRes("sound_heart") as AudioClip;
		_xueClip.Stop();
	}
	
	/// <summary>
	/// The boss bar gets the iron dungeon controller's section count in iron mode, otherwise 1. It
	/// is not started for strike dungeons. The joysticks and InputManager are zeroed so no
	/// direction left over from before the HUD was disabled keeps moving the hero.
	/// </summary>
	private void OnEnable(){
		_lifeBar.sectorNum = DungeonSceneMan.instance.dungeonControl.isInIronMode ? DungeonSceneMan.instance.dungeonControl.ironDungeonController.getLifeBarSection() : 1;
		if (DungeonSceneMan.instance.curType != (int)DungeonType.TYPE_STRIKE) {
			_lifeBar.start();
		}
		_lifeBar.setShowScore(DungeonSceneMan.instance.dungeonControl.isInIronMode);
		_lifeBar.searchForBoss();
		
		dirJoystick.resetIcon();
		_shootJoystick.resetIcon();
		InputManager.updateJoyStick( Vector2.zero );
		_shootJoystick.isTouching = false;
	}
	
	
	/// <summary>
	/// Stops the boss bar and clears the shoot-press flag and joystick input, so nothing stays
	/// pressed while the HUD is hidden.
	/// </summary>
	private void OnDisable(){
		_lifeBar.stop();
		_isPressSoot = false;
		dirJoystick.resetIcon();
		_shootJoystick.resetIcon();
		InputManager.updateJoyStick( Vector2.zero );
	}
	
	/// <summary>
	/// Out-of-range indices are ignored. A valid tip replays its tween and is then deactivated by
	/// TransformUtil.
	/// </summary>
	public void playTip( int idx ){
		if ( idx < 0 || idx >= _tips.Length ){
			return;
		}
		
		TransformUtil.replayTweenThenUnActive( _tips[idx].gameObject );
	}
	
	/// <summary>
	/// Returns null when idx is at or past the end of the tip list.
	/// </summary>
	public Transform getTipsObj( int idx ){
		if ( idx < _tips.Length ){
			return _tips[idx];
		}
		return null;
	}
	
	/// <summary>
	/// Tip index 3 is fixed here, so the layout needs at least four tips, and the fourth needs a
	/// "mes" child with a UILabel.
	/// </summary>
	public void playDngNameTip( string dname ){
		_tips[3].Find( "mes" ).GetComponent<UILabel>().text = dname;
		this.playTip( 3 );
	}
	
	/// <summary>
	/// Caches the current hero action for shootHandler and reports whether one exists.
	/// </summary>
	private bool initAction(){
        this.action = DungeonSceneMan.instance.curHeroAction;
		return ( action != null );
	}

    /// <summary>
    /// Does nothing outside the FIGHT state. When the direction joystick object is hidden, zero is
    /// sent instead of its axis, so no stale direction remains. Cooldowns and the boss bar are
    /// skipped in PvP. The clock shows in PvP and chaos: totalTime is rounded to whole seconds, and
    /// when pkType is 1 it counts down from config 5's p5, clamped at 0. Example: totalTime 75.4
    /// gives 75, shown as "01:15"; with p5 = 180 it gives 105, shown as "01:45".
    /// </summary>
    private void Update()  
    {
        if ( GameModeController.curState == GameState.FIGHT ) {
			if ( _joyGameObj.activeSelf ){
				InputManager.updateJoyStick( dirJoystick.JoystickAxis );
			}else{
				InputManager.updateJoyStick( Vector2.zero );
			}
			
			RotationManager.updateJoyStick();
			
			if ( DungeonSceneMan.instance.curType != (int)DungeonType.TYPE_PVP ) {
				this.updateCD();
				_lifeBar.update();
			}
			
			if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_PVP || DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_CHAOS ) {
				int totalSecond = Mathf.RoundToInt( DungeonSceneMan.instance.totalTime );
				if ( DungeonSceneMan.instance.pkType == 1 ) {
					CommonConfig cfg = GameData.instance.configData.getCommonConfig( 5 );
					totalSecond = Mathf.RoundToInt( cfg.p5 ) - totalSecond;
					totalSecond = Math.Max( 0, totalSecond );
				}

				this._pTime.text = string.Format( "{0:00}:{1:00}", totalSecond/60, totalSecond%60 );
			}
		}
	}
	
	private LifeBar _lifeBar;
	
	public void resetBossLifeBar() {
		_lifeBar.reset();
	}
	
	private UIProgressBar[] _hpBars;
	private GameObject _hpBarLayer;
	private AudioSource _xueClip;
	
	/// <summary>
	/// Clones the template bar at index type under the hp bar layer and shows it. The caller owns
	/// the returned clone; type must be a valid index into _hpBars.
	/// </summary>
	public UIProgressBar addHpBar( int type ){
		GameObject bar = NGUITools.AddChild( this._hpBarLayer, _hpBars[type].gameObject );
		bar.SetActive( true );
        return bar.GetComponent<UIProgressBar>();
	}
	
	/// <summary>
	/// Clones the hidden drop-tips template under the drop layer and returns the shown copy to the
	/// caller.
	/// </summary>
	public GameObject addSceneDropTips() {
		GameObject o = NGUITools.AddChild( this._sceneDropLayer, _sceneDropTips );
		o.SetActive( true );
		return o;
	}
	
	/// <summary>
	/// Resets the whole HUD for the current dungeon type and should run before a fight starts. PvP
	/// hides every section except "pvp", which chaos shows as well. Each call also adds the
	/// "hero_hurt" listener.
	/// </summary>
	public void initByModle() {
		bool isPVP = DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_PVP;
		
		_moneyFlyObj.gameObject.SetActive( false );
		_strikeReward.gameObject.SetActive( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_STRIKE );
		this.transform.Find( "bottom" ).gameObject.SetActive( !isPVP );
		this.transform.Find( "dirJoyStick" ).gameObject.SetActive( !isPVP );
		this.transform.Find( "shootJoyStick" ).gameObject.SetActive( !isPVP );
		this.transform.Find( "leftTop" ).gameObject.SetActive( !isPVP );
		this.transform.Find( "rightBottom" ).gameObject.SetActive( !isPVP );
		this.transform.Find( "rightTop" ).gameObject.SetActive( !isPVP );
		this.transform.Find( "top" ).gameObject.SetActive( !isPVP );
		this.transform.Find( "pvp" ).gameObject.SetActive( isPVP || DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_CHAOS );
		
		
		_fightPart.text = string.Empty;
		
		_xueClip.Stop();
		_xueClip.volume = SoundController.instance.UIvolum;
		_xueClip.enabled = SoundController.instance.UIvolum > 0.01f;
		
		// Strike dungeons show the temple-time block but hide its sp, pInfos and templeTime
		// children. All other types hide the whole block.
		_templeTimeObj.SetActive( (int)DungeonType.TYPE_STRIKE == DungeonSceneMan.instance.curType );
		_spObj.gameObject.SetActive( false == ( (int)DungeonType.TYPE_STRIKE == DungeonSceneMan.instance.curType ) );
		_pInfosObj.gameObject.SetActive( false == ( (int)DungeonType.TYPE_STRIKE == DungeonSceneMan.instance.curType ) );
		_templeTime.gameObject.SetActive( false == ( (int)DungeonType.TYPE_STRIKE == DungeonSceneMan.instance.curType ) );
		_shuijingbar.value = 1;
		_defBarObj.SetActive( (int)DungeonType.TYPE_GROUP == DungeonSceneMan.instance.curType );
		
		_moneyCollectNum.gameObject.SetActive ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GOLD );
		
		for( int i = 0, count = _heros.Count; i < count; ++i ) {
			_heros[i].transform.gameObject.SetActive( false );
			_heros[i].dieObj.SetActive( false );
			_heros[i].hpBar.value = 1;
		}
		
		for( int i = 0, count = _skillBtns.Count; i < count; ++i ) {
			_skillBtns[i].transform.gameObject.SetActive( false );
		}
		
		_friendBtn.gameObject.SetActive( false );
		
		_pausePanel.gameObject.SetActive( false );
		_pauseBtn.gameObject.SetActive( false );
		_remainTime.gameObject.SetActive( false );
		_flagObj.SetActive( false );
		_curFightHero = null;
		_isPressSoot = false;
		
		
		_pvpBar0.value = 1;
		_pvpBar1.value = 1;
        // PvP and chaos keep both the pause button and the remaining time hidden. Group shows only
        // the pause button. For the other types, remaining time is shown first and then kept only
        // for normal and gold. The pause button is shown only for a normal dungeon whose id is not
        // 1.
        switch (DungeonSceneMan.instance.curType) {
            case (int)DungeonType.TYPE_PVP:
            case (int)DungeonType.TYPE_CHAOS: {
                    break;
                }
            default: {
                    if (DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GROUP)
                    {
                        _pauseBtn.gameObject.SetActive(true);
                    }
                    else 
                    {
                        _remainTime.gameObject.SetActive(true);
                        if (DungeonSceneMan.instance.curDungeon != null)
                        {
                            _pauseBtn.gameObject.SetActive(DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_NORMAL && DungeonSceneMan.instance.curDungeon.id != 1 || DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GROUP);
                        }
                        NGUITools.SetActive(_remainTime.gameObject, DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_NORMAL || DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GOLD);
                    }
                    break;
                }
        }
        
		
		// The activity target is shown in iron mode, treasure-box mode or strike dungeons. It sits
		// at y -75 for treasure box or strike, otherwise -100. Strike also turns the pause button
		// on, overriding the switch above.
		_activityTarget.gameObject.SetActive( DungeonSceneMan.instance.dungeonControl.isInIronMode || DungeonSceneMan.instance.dungeonControl.isInTreasureBoxMode  || DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_STRIKE );
		float offsetY = DungeonSceneMan.instance.dungeonControl.isInTreasureBoxMode ? -75 : -100;
		if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_STRIKE ) {
			offsetY = -75;
			_pauseBtn.gameObject.SetActive( true );
		}
		_activityTarget.transform.localPosition = new Vector3( _activityTarget.transform.localPosition.x, offsetY, _activityTarget.transform.localPosition.z );
		
		
		_red1.gameObject.SetActive( false );
		_red2.gameObject.SetActive( false );
		
		MvcEventDispatcher.instance.addEventListener("hero_hurt", this.heroHurtHandler, false);
	}
	
	private void red1Finish(){
		_red1.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Expects an EventSimpleParam whose dObjParams has an "action" HeroAction. Hurts of other
	/// heroes are ignored while a current hero exists; with no current hero, every hurt is handled.
	/// The red flash restarts from the beginning on each hit. The low-HP overlay and heartbeat need
	/// hp in (0, 20% of hpMax]. With hpMax 1000, hp 200 shows them, while 201 and 0 do not. The
	/// clip is toggled only while enabled, and initByModle disables it when UI volume is 0.01 or
	/// below.
	/// </summary>
	private void heroHurtHandler( EventBase eb ){
		EventSimpleParam e = eb as EventSimpleParam;
		HeroAction hat = e.dObjParams["action"] as HeroAction;
		if ( DungeonSceneMan.instance.curHeroAction != null && !DungeonSceneMan.instance.curHeroAction.Equals( hat ) ) {
			return;
		}
		
		_red1.gameObject.SetActive( true );
		_red1.GetComponent<UITweener>().ResetToBeginning();
		_red1.GetComponent<UITweener>().Play();
		
		bool isShow = hat.hp <= hat.hpMax*0.2f && hat.hp > 0;
		_red2.gameObject.SetActive( isShow );
		
		if ( _xueClip.enabled ) {
			if( !_xueClip.isPlaying && isShow ) {
				_xueClip.Play();
			} else if( _xueClip.isPlaying && !isShow ) {
				_xueClip.Stop();
			}
		}
	}
	
	/// <summary>
	/// In normal dungeons this shows the dungeon name and a one-based map counter. For example,
	/// currentMapIndex 0 and maxMapIndex 2 give "1/3". Strike clears the counter, and other types
	/// leave the labels unchanged.
	/// </summary>
	public void updateDungeonName(){
		if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_NORMAL ) {
			if ( DungeonSceneMan.instance.curDungeon == null ) {
				_fightPart.text = string.Empty;
                return;
			}
			_fightName.text = DungeonSceneMan.instance.curDungeon.dName;
			_fightPart.text = ( DungeonSceneMan.instance.dungeonControl.currentMapIndex + 1 ) + "/" + ( DungeonSceneMan.instance.dungeonControl.maxMapIndex + 1 );
		} else if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_STRIKE ) {
			_fightPart.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Group slots copy HP and the death marker from their bound action. PvP sets bar0 to the OTHER
	/// team and bar1 to ME. Chaos uses PvPTimeController factors 0 and 1. World does nothing. Other
	/// types bind unbound slots lazily: slot 0 takes the current hero action, and the others are
	/// looked up by hero id in the FIGHT team. A failed lookup stays null and is retried on the
	/// next call.
	/// </summary>
	public void updateHeroHP(){
		if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GROUP ) {
			for( int i = 0, count = _heros.Count; i < count; ++i ) {
				HeroState hs = _heros[i];
				if ( NGUITools.GetActive( hs.transform.gameObject ) ) {
					HeroAction ha = hs.action;
					if ( ha != null ) {
						hs.maxHp = ha.hpMax;
						hs.setCurHp( ha.hp );
						hs.dieObj.SetActive( ha.hp <= 0 );
					}
				}
			}
		} else if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_PVP ) {
			this._pvpBar0.value = DungeonSceneMan.instance.getPvPHpProgress( DungeonTeamType.OTHER );
			this._pvpBar1.value = DungeonSceneMan.instance.getPvPHpProgress( DungeonTeamType.ME );
		} else if( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_CHAOS ){
			this._pvpBar0.value = PvPTimeController.instance.getHpFactor( 0 );
			this._pvpBar1.value = PvPTimeController.instance.getHpFactor( 1 );
		} else if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_WORLD ) {
		} else {
            for (int i = 0, count = _heros.Count; i < count; ++i)
            {
                HeroState hs = _heros[i];
                if (NGUITools.GetActive(hs.transform.gameObject))
                {
                    HeroAction ha = hs.action;
                    if (ha == null)
                    {
                        if (i == 0)
                        {
                            ha = DungeonSceneMan.instance.curHeroAction as HeroAction;
                        }
                        else
                        {
                            ha = getCurHero((int)DungeonTeam.FIGHT, hs.data.id);
                        }
                        hs.action = ha;
                    }

                    if (ha != null)
                    {
                        hs.maxHp = ha.hpMax;
                        hs.setCurHp(ha.hp);
                    }
                }
            }
		}
	}
	
	/// <summary>
	/// Linear search of the team's heroes. Entries without heroData are skipped, and null is
	/// returned when no id matches.
	/// </summary>
	private HeroAction getCurHero( int team, int hid ) {
        List<HeroAction> heros = DungeonSceneMan.instance.teams[team].heros;
		for( int i = 0, count = heros.Count; i < count; ++i ) {
			if ( heros[i].heroData != null && hid == heros[i].heroData.id ) {
				return heros[i];
			}
		}
		return null;
	}
	
	private void initHeros() {
		if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GROUP ){
			for( int i = 0; i < _heros.Count; ++i ) {
				this._heros[i].transform.gameObject.SetActive( false );
			}
		}
	}
	
	public HeroState getFightState( int idx ) {
		return this._heros[idx];
	}
	
	/// <summary>
	/// Fills slot 0 from the current hero action when there is one. _curFightHero is cleared first
	/// so that setCurIcon always rebuilds the skill buttons, even when slot 0 was already current.
	/// </summary>
	public void initCurActionState(){
		HeroState fs = this._heros[0];
		if ( DungeonSceneMan.instance.curHeroAction != null ) {
			fs.transform.gameObject.SetActive( true );
			fs.action = DungeonSceneMan.instance.curHeroAction as HeroAction;
			fs.data = (DungeonSceneMan.instance.curHeroAction as HeroAction).heroData;
			fs.role = (DungeonSceneMan.instance.curHeroAction as HeroAction).roleData;
			fs.initUI();
		}
		_curFightHero = null;
		this.setCurIcon( fs);
	}
	
	/// <summary>
	/// Out-of-range indices are ignored. hat must not be null, because its heroData is read.
	/// </summary>
	public void initHeroState( int idx, PlayerRoleData role, HeroAction hat ){
		if( idx < 0 || idx >= this._heros.Count ) {
			return;
		}
		
		HeroState fs = this._heros[idx];
		
		NGUITools.SetActive( fs.transform.gameObject,true );
		fs.role = role;
		fs.action = hat;
		fs.data = hat.heroData;
		
		fs.initUI();
	}
	
	/// <summary>
	/// Button i maps straight to curAction.skills[i], and buttons beyond the skill count are
	/// hidden.
	/// </summary>
	public void updateSkillButtonByCurHeroAction(){
		HeroAction curAction = DungeonSceneMan.instance.curHeroAction;
		if ( curAction == null ) {
			return;
		}
		for ( int i = 0; i < _skillBtns.Count; ++i ){
			if ( i < curAction.skills.Length ) {
				_skillBtns[i].transform.gameObject.SetActive( true );
				ActiveSkill sk = curAction.skills[i].data;
				this._skillBtns[i].data = sk;
				this._skillBtns[i].idx = i;
				this._skillBtns[i].initUI();
				this._skillBtns[i].onClick = this.skillClick;
			} else {
				_skillBtns[i].transform.gameObject.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// Builds the buttons from the player's role curSkill list. Missing or null entries hide their
	/// button, and idx counts only the shown ones, so skills are packed. For example, curSkill [A,
	/// null, B] gives button 0 idx 0, hides button 1, and gives button 2 idx 1. updateCD and
	/// skillClick use idx as an index into curHeroAction.skills.
	/// </summary>
	private void initSkill( HeroState heroIcon ) {
        PlayerRoleData playerRole = GameData.instance.myPlayer.role;
		int targetIdx = 0;
		for ( int i = 0; i < _skillBtns.Count; ++i ){
			if ( i >= playerRole.curSkill.Length || playerRole.curSkill[i] == null ) {
				_skillBtns[i].transform.gameObject.SetActive( false );
			} else {
				_skillBtns[i].transform.gameObject.SetActive( true );
				ActiveSkill sk = playerRole.curSkill[i].skill;
				this._skillBtns[i].data = sk;
				this._skillBtns[i].idx = targetIdx;
				this._skillBtns[i].initUI();
				this._skillBtns[i].onClick = this.skillClick;
				++targetIdx;
			}
		}
	}
	
	/// <summary>
	/// The fill amount is 1 minus the skill's cooldown fraction. Negative remaining time is clamped
	/// to 0. The label rounds up, so 2.1 seconds shows "3s", and the shield shows only while time
	/// is above 0. Hidden buttons, and buttons whose idx is past the skill array, are skipped.
	/// </summary>
	private void updateCD(){
		if ( DungeonSceneMan.instance.curHeroAction != null ) {
            Skill[] sks = DungeonSceneMan.instance.curHeroAction.skills;
			for( int i = 0; i < _skillBtns.Count; ++i ) {
				if ( _skillBtns[i].transform.gameObject.activeSelf && _skillBtns[i].idx < sks.Length ) {
					Skill btnSkill = sks[_skillBtns[i].idx];
					_skillBtns[i].shieldBar.fillAmount = 1 - btnSkill.getCDFlount();
					float time = btnSkill.retainTime();
					if (time < 0) {
						time = 0;
					}

					_skillBtns[i].shield.SetActive( time > 0 );

					if ( time <= 0 ) {
						_skillBtns[i].timeMes.text = string.Empty;
					} else {
						_skillBtns[i].timeMes.text = Mathf.CeilToInt( time ) + "s";
					}
				}
			}
		}
	}
	
	public bool isPressSoot{
		get{
			return this._isPressSoot;
		}
	}
	
	private bool _isPressSoot;

	
	/// <summary>
	/// The press state is recorded and passed to shoot only when a current hero action exists.
	/// </summary>
	private void shootHandler( GameObject go, bool state ) {
		if ( this.initAction() ) {
			this._isPressSoot = state;
			this.action.shoot( state );
		}
	}
	
	/// <summary>
	/// Returns null when the path does not resolve, instead of failing on the missing transform.
	/// </summary>
	private T getComponentByPath<T>( Transform target, string path ) where T : Component {
		Transform tf = target.Find( path );
		if ( tf != null ) {
            T result = tf.GetComponent<T>();
            return result;
		} else {
			return null;
		}
        
	}

	/// <summary>
	/// Shows both joysticks.
	/// </summary>
	private void fightBeginHandler( EventBase e ) {
		NGUITools.SetActive( this.dirJoystick.gameObject,true );
		NGUITools.SetActive( this._shootJoystick.gameObject,true );
	}

	/// <summary>
	/// Hides both joysticks.
	/// </summary>
	private void fightEndHandler( EventBase e ) {
		NGUITools.SetActive( this.dirJoystick.gameObject,false );
		NGUITools.SetActive( this._shootJoystick.gameObject,false );
	}
	
	/// <summary>
	/// Zeroes the stored touch on both joysticks.
	/// </summary>
	public void resetJoyStick() {
		this.dirJoystick.JoystickTouch = Vector2.zero;
		this._shootJoystick.JoystickTouch = Vector2.zero;
	}
	
	/// <summary>
	/// Does nothing when the slot is already current. Otherwise it rebuilds the skill buttons and
	/// publishes the slot's hero data to DungeonSceneMan.curFightHero.
	/// </summary>
	private void setCurIcon( HeroState icon ) {
		if ( this._curFightHero == icon ) {
			return;
		}
		this._curFightHero = icon;
		this.initSkill( icon );
		DungeonSceneMan.instance.curFightHero = icon.data;
	}
	
	/// <summary>
	/// Acts only when the skill can be cast. Dizzy or silence states play an error sound and show a
	/// tooltip, and nothing is cast or sent. Otherwise the cast is queued, the button's cooldown is
	/// set to its full total, and for group, chaos and double dungeons the skill id is sent to the
	/// server with a type-specific message id. Other types cast locally only.
	/// </summary>
	private void skillClick( SkillBtn icon ) {
		if ( DungeonSceneMan.instance.curHeroAction != null && DungeonSceneMan.instance.curHeroAction.skills[icon.idx].canCast() ) {
			if ( DungeonSceneMan.instance.curHeroAction.dizzy ) {
				SoundController.instance.playUI( "sound_wrong" );
				ToolTipManager.instance.showNormalMes( "眩晕状态下不能施放技能" );
				return;
			} else if ( DungeonSceneMan.instance.curHeroAction.silence ) {
				SoundController.instance.playUI( "sound_wrong" );
				ToolTipManager.instance.showNormalMes( "沉默状态下不能施放技能" );
				return;
			}
			DungeonSceneMan.instance.curHeroAction.readyCastSkill( icon.idx );
			icon.setCurCD( icon.totalCD );
			if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GROUP ) {
				NetManager.instance.sendProtoParamsByLoading( 1062u, false, icon.data.id );
			} else if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_CHAOS ){
				NetManager.instance.sendProtoParamsByLoading( 1157u, false, icon.data.id );
			} else if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_DOUBLE ) {
				NetManager.instance.sendProtoParamsByLoading( 1412u, false, icon.data.id );
			}
		}
	}
	
	/// <summary>
	/// In group dungeons, pause asks for confirmation through a message box answered in defClick.
	/// Otherwise it opens the pause panel and dispatches fight_stop. Back closes the panel and
	/// dispatches fight_continue. Quit resets the dungeon control, exits the map and resets the
	/// boss bar, in that order, before dispatching fight_quit. Friend disables itself.
	/// </summary>
	private void btnHandler(){
		if ( UIButton.current == _pauseBtn ) {
			if ( DungeonSceneMan.instance.curType == (int)DungeonType.TYPE_GROUP ) {
				MessageBoxManager.instance.addMes("中途退出组队副本将不获得奖励，确定退出吗？", defClick, null, new int[]{0,1} );
            } else {
				NGUITools.SetActive( _pausePanel,true );
				MvcEventDispatcher.instance.dispatch( new EventBase( "fight_stop" ) );
			}
		} else if ( UIButton.current == _backBtn ) {
			NGUITools.SetActive( _pausePanel,false );
			MvcEventDispatcher.instance.dispatch( new EventBase( "fight_continue" ) );
		} else if ( UIButton.current == _quitBtn ) {
			NGUITools.SetActive( _pausePanel,false );
			DungeonSceneMan.instance.dungeonControl.reset();
			DungeonSceneMan.instance.exitMap();
			DungeonSceneMan.instance.fightUI.resetBossLifeBar();
			
			MvcEventDispatcher.instance.dispatch( new EventBase( "fight_quit" ) );
		} else if ( UIButton.current == _configBtn ) {
		} else if ( UIButton.current == _friendBtn ) {
			_friendBtn.isEnabled = false;
		}
	}
	/// <summary>
	/// Only result 0 sends the message and dispatches fight_quit. Any other answer leaves the fight
	/// running.
	/// </summary>
	void defClick( int result, System.Object p1 ) {
		if ( result == 0 ) {
			NetManager.instance.sendProtoParams( 1078u );
			MvcEventDispatcher.instance.dispatch( new EventBase( "fight_quit" ) );
		}
	}

	private void skill( int idx ) {
		
	}
}
