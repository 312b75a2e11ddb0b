/*
 * Drives one character in the scene: `init` resolves its configs, snaps it onto the nav mesh, then
 * builds the model, shadow, run effect, weapons, nav agent and head label. Each frame `Update`
 * first decides visibility from where the character projects on screen. It then feeds a speed to
 * the animator, moves the detached funnel weapon, places the label and fires a one-shot callback
 * once a path is finished. `setTargetPos` moves by nav-mesh pathing (Point mode), and
 * `TranslatePos` moves the transform directly (JoyStick mode). `init` must run before the other
 * public calls, since it sets `_mTransform` and `_constantConfig`, and `loadModel` must precede
 * `initWeapon` because the bone lookups need `_model`.
 */
using UnityEngine;

public class MoveAction : MonoBehaviour{
	
	/// <summary>
	/// Selects where `Update` reads the animation speed: Point uses the agent velocity and JoyStick
	/// uses `_joyStickSpeed`. The field starts as JoyStick (0) until `setTargetPos` runs.
	/// </summary>
	private enum PlayerWalkControlMode {
		JoyStick = 0,
		Point = 1
	}
	
	private PlayerWalkControlMode      _walkMode;
	private Vector3                    _targetPosition;
	private Transform                  _mTransform;
	
	private int _uid;
	private int _roleId;
	private int _face;
	/// <summary>
	/// Write-only: stores the face id and, once a model exists, reloads its skin texture. Before
	/// that, `loadModel` applies the same skin through `face`.
	/// </summary>
	private int faceChanged {
		set {
			_face = value;
			if(_model != null) {
				setRoleSkin(GameData.instance.configData.getSkinName(_face.ToString()), _model.transform);
			}
		}
	}
	/// <summary>
	/// Returns the skin resource name configured for the stored face id, not the id itself.
	/// </summary>
	public string face {
		get{ return GameData.instance.configData.getSkinName (_face.ToString ()); }
	}
	private string _uName;
	/// <summary>
	/// The setter refreshes the label text, but `init` and `setName` write `_uName` directly.
	/// </summary>
	public string uName{ 
		set{
			_uName = value;
			updateLabel();
		}
		get{ return _uName; }
	}
	private int _lv;
	public int lv {
		get{ return _lv; }
		set { _lv = value; 
			updateLabel();
		}
	}
	
	private int _wingId;
	/// <summary>
	/// Swaps the wing on the live model at once; the level passed is always 1.
	/// </summary>
	public int wingId {
		get{ return _wingId; }
		set { _wingId = value; 
			if(_model != null)
			{
				setBackEffect(_wingId,1,_model.transform);
			}
		}
	}
	
	private int _vip;
	private HeroConfig _heroConfig;
	private RoleConfig _roleConfig;
	private WeaponConfig _gun1;
	private FunnelConfig _gun2;

	private GameObject _gun1Model;
	private GameObject _gun2Model;
	private CustomTweenPos _gun2Tween;
	
	private float _x;
	private float _y;
	private GameObject _model;
	private ConstantConfig _constantConfig;
	private Animator _animator;
	private ParticleSystem _runEffect;
	private Transform _center;
	private NavMeshAgent _navAgent;
	private float _moveSpeed;
	
	private Transform _rightHand;
	private Transform _rightUpArm;
	private bool _isAssitClosing;
	private Transform _leftHand;
	private Transform _leftUpArm;
	private Transform _weaponBind;
	private UILabel _nameLabel;
	
	private int _gun2Lv;
	private bool _renderShow = true;

	/// <summary>
	/// One-shot callback and its argument, set by `setTargetPos` and cleared by `Update` just
	/// before it is invoked.
	/// </summary>
	private SimpleDelegate.ObjDelegate _moveEndFunc;
	private object _moveEndInfo;

	private GameObject _shadowObj;
	private GameObject _gun1Model2;
	
	/// <summary>
	/// Ids of 0 mean none, so their config lookups are skipped and those fields keep their previous
	/// value, except `_gun1` and `_gun2`, which are cleared first.
	/// </summary>
	public void init(int uid, string uName, int lv, int vip, int hid, int roleID, int gun1, int gun2, float x, float y,int gun2lv,int wingId,int face){
		
		_mTransform = this.transform;
		_uid = uid;
		_uName = uName;
		_lv = lv;
		_vip = vip;
		
		_gun1 = null;
		_gun2 = null;
		_gun2Lv = gun2lv;
		_wingId = wingId;
		_roleId = roleID;
		_face = face;
		
		if(hid != 0) {
			_heroConfig = GameData.instance.configData.getHeroConfigByConfigID(hid);
		}
		if (roleID != 0) {
			_roleConfig = GameData.instance.configData.getRole(roleID);
		}
		
		if(gun1 != 0) {
			_gun1 = GameData.instance.configData.getWeaponConfigByID(gun1);
		}
		
		if(gun2 != 0) {
			_gun2 = GameData.instance.configData.getFunnelConfigById(gun2);
		}
		
		
		
		_x = x;
		_y = y;
		
		//通用設置
		_constantConfig = GameData.instance.configData.getConstant ();
		CommonConfig commonCfg = GameData.instance.configData.getCommonConfig (11);
		_moveSpeed = commonCfg.p5;

		// The 2D pair (x, y) maps to world x and z, and the point is moved to the nearest nav-mesh
		// position before anything is spawned.
		Vector3 tmp = TransformUtil.getNearMeshPos (new Vector3 (_x, 0, _y));
		_mTransform.position = tmp;
		loadModel();
		setupPhysic();
		setupNavAgent();
		initWeapon();
		initName();
		
		if(_animator) {
			// Scales playback so the walk cycle matches the move speed, e.g. speed 6 with factor 3
			// plays the animator at 2x.
			_animator.speed = _moveSpeed / _constantConfig.animiMoveSpeedFactor;
		}
	}
	
	/// <summary>
	/// Finds a "titleIcon" sprite under the label; a null title hides it, otherwise it is shown and
	/// given the title's icon.
	/// </summary>
	public void setTitle(RoleTitleConfig title)
	{
		if (_nameLabel) {
			UISprite titleIcon = TransformUtil.tryGetCompoent<UISprite>(_nameLabel.transform,"titleIcon");
			if (titleIcon) {
				if (title == null) {
					titleIcon.gameObject.SetActive (false);
				} else {
					titleIcon.gameObject.SetActive (true);
					titleIcon.MakePixelPerfect();
					IconMananger.instance.updateRoleTitle(titleIcon,title);
				}
			}
		}
      
		
	}
	/// <summary>
	/// For the local player the "click" object is hidden; for anyone else a click requests this
	/// role's info and opens the look window.
	/// </summary>
	public void setLookDetail()
	{
		if (_nameLabel) {
			UIEventListener detailevent = TransformUtil.tryGetCompoent<UIEventListener>(_nameLabel.transform,"click");
			if (detailevent) {
				if(GameData.instance.myPlayer.id == _uid){
					detailevent.transform.gameObject.SetActive(false);
				}
				else
				{
					detailevent.onClick = lookHandler;

				}
			}
		}
	}
	private void lookHandler(GameObject obj){
		if (GameData.instance.myPlayer.id != _uid) {
			UIUtil.sendRoleInfoAndCallBack(_uid,true,openLookUI);
		}
	}
	/// <summary>
	/// Stamps this actor's current name onto `PlayerRoleData` results; any other data goes to the
	/// window unchanged.
	/// </summary>
	private void openLookUI(object data)
	{
		if(data is PlayerRoleData)
		{
			(data as PlayerRoleData).rName = _uName;
		}
		UIManager.instance.loadWindow("pre_ui_main_look_other",data);
		

	}
	private void reset(){
	}

	void Update () {
		// Runs first so `_renderShow` is current for the animation, label and funnel steps below.
		updateRender ();
		if(_navAgent != null && _animator != null && _renderShow) {
			float speed = 0;
			if(_walkMode == PlayerWalkControlMode.Point) {
				speed = _navAgent.velocity.magnitude;
			}
			if(_walkMode == PlayerWalkControlMode.JoyStick) {
				speed = _joyStickSpeed;
			}
			_animator.SetFloat("speed",speed);
			// The run effect plays only while moving and visible, and stops once the speed drops
			// to 0.
			if(speed > 0 && _runEffect != null && !_runEffect.isPlaying && _renderShow) {
				_runEffect.Play();
			}else if(speed <= 0 && _runEffect != null && _runEffect.isPlaying) {
				_runEffect.Stop();
			}
		}


		updateAssistWeapon();
		updateNamePos();


		//如果寻路完成
		if(_moveEndFunc != null && _navAgent != null && !_navAgent.pathPending && _navAgent.remainingDistance <= _navAgent.stoppingDistance)
		{
			// Copies then clears before calling, so a callback that starts a new move via
			// `setTargetPos` keeps its own new callback.
			SimpleDelegate.ObjDelegate tmp = _moveEndFunc;
			object info = _moveEndInfo;
			_moveEndFunc = null;
			_moveEndInfo = null;
			if(_uid == GameData.instance.myPlayer.id)
			{
				ToolTipManager.instance.findPathTip.SetActive(false);
			}
			tmp(info);
		}
	}
	
	#region model
	
	/// <summary>
	/// Destroys any previous model first. A hero config takes precedence over a role config, and if
	/// neither yields a resource, `_model` stays null and weapon setup is skipped.
	/// </summary>
	private void loadModel() {
		
		//删除旧的
		if(_model != null) {
			GameObject.Destroy(_model);
			_model = null;
		}
		
		//载入新的英雄
		Object playerRes = null;
		if(_heroConfig != null){
			playerRes = ResManager.instance.getRes("model_hero_" + _heroConfig.model) as Object;
		} else if (_roleConfig != null) {
			playerRes = ResManager.instance.getRes("model_hero_" + _roleConfig.model) as Object;
		}
		
		if(playerRes == null){
			return;
		}
		
		//载入阴影和奔跑效果
		Object shadowRes = ResManager.instance.getRes("shadow") as Object;
		GameObject runEffectRes = ResManager.instance.getRes("run_sand") as GameObject;
		
		_model = Instantiate(playerRes ) as GameObject;
		_model.transform.position = _mTransform.position;
		_model.transform.rotation = _mTransform.rotation;
		_model.transform.parent = _mTransform;
		// Scale comes from three entries of the shared constant config.
		_model.transform.localScale = new Vector3(_constantConfig.modelScale[0], _constantConfig.modelScale[1], _constantConfig.modelScale[2]);
		if(_roleConfig != null && _model != null) {
			setBackEffect(_wingId,1,_model.transform);
		}
		setRoleSkin(face,_model.transform);
		_animator = _model.GetComponent<Animator>();
		
		//载入 影子
		if(_shadowObj == null) {
			GameObject shadow = Instantiate(shadowRes, _mTransform.position, _mTransform.rotation) as GameObject;
			// Shadow size follows the skinned mesh width, e.g. bounds 0.8 wide gives a uniform 0.8
			// scale.
			shadow.transform.localScale = _model.GetComponentInChildren<SkinnedMeshRenderer>().bounds.size.x * Vector3.one;
			shadow.transform.Rotate(-90,0,0);
			shadow.transform.parent = _mTransform;
			_shadowObj = shadow;
		}
		
		//载入跑步
		if(_runEffect == null) {
			GameObject runEffect = Instantiate(runEffectRes, _mTransform.position, _mTransform.rotation) as GameObject;
			runEffect.transform.Rotate(0,180,0); //这个特效面片是反的
			runEffect.transform.parent = _mTransform;
			_runEffect = runEffect.particleSystem;
			_runEffect.Stop();
		}
		
		// Applies the layer to the whole hierarchy and names the object by uid.
		NGUITools.SetLayer(gameObject, LayerMask.NameToLayer ("team0"));
		gameObject.name = "Player" + _uid;
	}
	
	/// <summary>
	/// Looks up hand, arm and bind bones on the current model, then rebuilds both weapons,
	/// destroying old instances first.
	/// </summary>
	private void initWeapon() {
		
		if(_model == null) {
			return;
		}
		
		_rightHand = TransformUtil.GetTransform(_model.transform, "Bip01 R Hand");
		_rightUpArm = TransformUtil.GetTransform(_model.transform, "Bip01 R UpperArm");
		_leftHand = TransformUtil.GetTransform(_model.transform, "Bip01 L Hand");
		_leftUpArm = TransformUtil.GetTransform(_model.transform, "Bip01 L UpperArm");
		_weaponBind = TransformUtil.GetTransform(_model.transform, "weaponBind");

		if(_rightHand == null){
			_rightHand = TransformUtil.GetTransform(_model.transform, "Bip001 R Hand");  //没有为什么用有一个001(蒙古的模型的骨骼是不一样的)
		}
		if(_leftHand == null){
			_leftHand = TransformUtil.GetTransform(_model.transform, "Bip001 L Hand");
		}
		
		if(_gun1 != null) {
			if(_gun1Model != null) {
				Destroy(_gun1Model);
			}
			if(_gun1Model2) {
				Destroy(_gun1Model2);
			}
			_gun1Model = setupWeapon(_gun1);
		}
		
		if(_gun2 != null) {
			if(_gun2Model != null) {
				Destroy(_gun2Model);
			}
			_gun2Model = setupFunnel(_gun2);
			// A freshly built funnel has no strengthen state, so the stored level is reapplied.
			setGun2Lv(_gun2Lv);

		}
	}
	
	/** 角色的物理仿真 */
	private void setupPhysic() {
	}
	
	/// <summary>
	/// Spawns the weapon resource at the right hand, parented so it follows the animation, and
	/// strips its "muzzle" child. Returns null when the resource is missing.
	/// </summary>
	private GameObject setupWeapon(WeaponConfig wcf) {
		WeaponModel wmcf = GameData.instance.configData.getWeaponModelConfig(wcf.model);
		GameObject gun = ResManager.instance.getRes("Weapon" + wmcf.modleID) as GameObject;
		if(gun == null) {
			return null;
		}
		GameObject gunModel = Instantiate(gun, _rightHand.position, _rightHand.rotation) as GameObject;
		gunModel.transform.localScale = Vector3.one *wmcf.modleScale;
		gunModel.layer = gameObject.layer;
		gunModel.transform.parent = _rightHand.transform;
		gunModel.transform.Rotate(-9,-90,-90);
		if(gunModel.transform.Find("muzzle") != null) {
			Destroy(gunModel.transform.Find("muzzle").gameObject);
		}
		//为动物增加新的枪模型
		if (wcf.type == 11) {
			GameObject gunModel2 = Instantiate(gun, _leftHand.position, _leftHand.rotation) as GameObject;
			gunModel2.transform.localScale = Vector3.one *wmcf.modleScale;
			gunModel2.layer = gameObject.layer;
			gunModel2.transform.parent = _leftHand.transform;
			gunModel2.transform.Rotate(0,-90,90);
			_gun1Model2 = gunModel2;
			if(gunModel2.transform.Find("muzzle") != null) {
				Destroy(gunModel2.transform.Find("muzzle").gameObject);
			}
		}
		
		
		if(_animator != null) {
			// Tells the animator which weapon type is held.
			_animator.SetInteger("guntype",wcf.type);
		}
		return gunModel;
	}
	
	/// <summary>
	/// Spawned at the hand pose, then unparented so it moves independently in world space. A tween
	/// is attached, and `updateAssistWeapon` moves it each frame.
	/// </summary>
	private GameObject setupFunnel(FunnelConfig funnel) {
		GameObject gun = ResManager.instance.getRes("Weapon" + funnel.model) as GameObject;
		if(gun == null) {
			return null;
		}
		GameObject gunModel = Instantiate(gun, _rightHand.position, _rightHand.rotation) as GameObject;
		gunModel.layer = gameObject.layer;
		gunModel.transform.parent = _rightHand.transform;
		gunModel.transform.Rotate(-9,-90,-90);
		
		//脱离绑定
		gunModel.transform.parent = null;
		_gun2Tween = WeaponAction.addAssitTween(gunModel);
		gunModel.transform.rotation = _mTransform.rotation;
		
		return gunModel;
	}
	
	/// <summary>
	/// Reuses an existing agent if present. The very large acceleration makes it reach full speed
	/// almost instantly, and the stopping distance of 0.3 holds until `setTargetPos` overrides it.
	/// </summary>
	private void setupNavAgent() {
		_navAgent = gameObject.GetComponent<NavMeshAgent>();
		if(_navAgent == null){
			_navAgent = gameObject.AddComponent<NavMeshAgent>();
		}
		_navAgent.walkableMask = 15; 
		_navAgent.angularSpeed = _constantConfig.spinSpped;
		_navAgent.speed = _moveSpeed;
		_navAgent.stoppingDistance = 0.3f;
		_navAgent.acceleration =  1000000f;
		
		//强制直线寻路(去除避障旋转)
		_navAgent.radius = 0;
		_navAgent.avoidancePriority = 0;
		// This later value is the angular speed in effect, replacing the config spin speed set
		// above.
		_navAgent.angularSpeed = 1024;
		_navAgent.height = 0;
		_navAgent.autoRepath = false;
		_navAgent.autoBraking = true;
		_navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		
	}
	#endregion
	
	

	
	/***********************  其他接口  ***********************/
	/** 设置角色名字 */
	public void setName(string pname) {
		_uName = pname;
		initName();
	}
	/** 设置角色脸型 */
	public void setFace(int face) {
		faceChanged = face;
	}
	
	/** 设置角色武器 */
	public void setGun1(int gun1ID) {
		_gun1 = null;
		if(gun1ID != 0){
			_gun1 = GameData.instance.configData.getWeaponConfigByID(gun1ID);
		}
		if(_gun1Model != null) {
			Destroy(_gun1Model);
		}
		if(_gun1Model2) {
			Destroy(_gun1Model2);
		}
		
		if(_model == null){
			return;
		}

		//设置武器
		if(_gun1 != null) {
			_gun1Model = setupWeapon(_gun1);
		}
	}
	
	/// <summary>
	/// Same flow as `setGun1`, and it reapplies the stored funnel level after building.
	/// </summary>
	public void setGun2(int gun2ID) {
		_gun2 = null;
		if(gun2ID != 0){
			_gun2 = GameData.instance.configData.getFunnelConfigById(gun2ID);
		}
		if(_gun2Model != null) {
			Destroy(_gun2Model);
		}
		
		if(_model == null) {
			return;	
		}
		if(_gun2 != null) {
			_gun2Model = setupFunnel(_gun2);
			setGun2Lv(_gun2Lv);
		}
	}
	
	/// <summary>
	/// The level is stored even without a funnel model, so a later `setGun2` or `initWeapon`
	/// applies it.
	/// </summary>
	public void setGun2Lv(int gun2Lv) {
		_gun2Lv = gun2Lv;
		if(_gun2Model != null) {
			WeaponAction.setStrengStatic(gun2Lv,_gun2Model.transform);
		}
	}
	
	/// <summary>
	/// Clearing the hero config is needed because `loadModel` prefers it; weapons are rebuilt onto
	/// the new model's bones.
	/// </summary>
	public void setRole(RoleConfig rcf) {
		if(rcf == null) {
			return;
		}
		_roleConfig = rcf;
		_heroConfig = null;
		
		loadModel();
		initWeapon();
	}
	#region label
	private Transform _nameLabelParent;
	private Transform _nameLabelTF;
	
	/// <summary>
	/// The label is created once by the main UI; its parent and transform are cached for per-frame
	/// positioning.
	/// </summary>
	private void initName() {
		if(_nameLabel == null) {
			UILabel label = UIManager.instance.mainUI.createNameLabel(0);
			_nameLabel = label;
		}
		if(_nameLabel) {
			_nameLabelParent = _nameLabel.transform.parent;
			_nameLabelTF = _nameLabel.transform;
		}
		
		updateLabel();
	}
	
	private void updateLabel() {
		if(_nameLabel) {
			// E.g. level 12 and name "abc" give "Lv12 abc".
			_nameLabel.text = "Lv" + _lv + " " + _uName;
		}
	}
	
	/// <summary>
	/// Projects a point 2 units above the actor. The label is hidden when the actor is hidden or
	/// that point is off screen; otherwise it is moved into the label parent's pixel space.
	/// </summary>
	protected void updateNamePos () {
		if(_nameLabel == null) {
			return;
		}
		if(!_renderShow) {
			_nameLabel.gameObject.SetActive(false);
			return;
		}
		
		GameCameraAction camera = MainMapControl.instance.mainCamera;
		if(camera == null) {
			return;	
		}
		
		//显示世界头顶坐标的UI界面
		if(camera != null && _mTransform != null) {
			Vector2 screenPos = camera.camera.WorldToScreenPoint(_mTransform.position + new Vector3(0, 2, 0));
			if(screenPos.x < 0 || screenPos.y < 0
			   || screenPos.x > Screen.width
			   || screenPos.y > Screen.height
			   ) {
				_nameLabelTF.gameObject.SetActive(false);
				return;
			}
			
			_nameLabelTF.gameObject.SetActive(true);
			screenPos = NGUIMath.ScreenToParentPixels(screenPos, _nameLabelParent);
			_nameLabelTF.localPosition = screenPos;
		}
	}
	#endregion
	#region moveact
	/// <summary>
	/// Switches to Point mode and replaces any pending callback. `stopDis` stays as the agent's
	/// stopping distance after this move, and with no agent the callback is never stored.
	/// </summary>
	public void setTargetPos(Vector3 pos,float stopDis,SimpleDelegate.ObjDelegate func,object info) {
		_walkMode = PlayerWalkControlMode.Point;
		if(_navAgent != null)
		{
			_moveEndFunc = func;
			_moveEndInfo = info;
				
			_navAgent.stoppingDistance = stopDis;
			_navAgent.SetDestination(pos);

		}else{
			Debug.LogWarning("navagent is null, id:" + _uid);
		}
	}

	/// <summary>
	/// The mode stays JoyStick, so `Update` feeds 0 to the animator and stops the run effect.
	/// </summary>
	public void stopJoystickControl(){
		_joyStickSpeed = 0;
	}
	/**平移*/
	 public void TranslatePos(Vector3 posAdd){

		_joyStickSpeed = SceneActorMoveManager.SPEED;
		_navAgent.Stop();
		_walkMode = PlayerWalkControlMode.JoyStick;
		_mTransform.LookAt (new Vector3 (_mTransform.position.x + posAdd.x,_mTransform.position.y + posAdd.y,_mTransform.position.z + posAdd.z));

		//目标向量就是目标点减去自身的位置
		_mTransform.Translate (posAdd, Space.World);

		
	}
	
	#endregion
	
	#region renderupdate
	
	#region assitweaponupdate辅助武器相关更新
	
	/// <summary>
	/// While hidden, the funnel snaps to its bind point. Otherwise its tween base height follows
	/// the bind height, and horizontal following uses hysteresis: it starts closing at 0.8 or more
	/// on the ground plane and stops at 0.1 or less.
	/// </summary>
	private void updateAssistWeapon() {
		if(_gun2Model == null) {
			return;	
		}
		
		Vector3 pos = getAssiteBindPos();
		if(!_renderShow) {
			_gun2Model.transform.position = pos;
			return;
		}
		
		//绑定pos
		if(_gun2Tween != null) {
			_gun2Tween.beginPos.y =  pos.y;
		}
		
		//用来正确显示和旋转
		Vector3 nowPos = new Vector3(_gun2Model.transform.position.x,0,_gun2Model.transform.position.z);
		Vector3 targetPos = new Vector3(pos.x,0,pos.z);
		if(_isAssitClosing) {
			if(Vector3.Distance(nowPos,targetPos) <= 0.1f) {
				_isAssitClosing = false;
				WeaponAction.setFlyStateStatic(false,_gun2Model.transform);
			}else {
				// Interpolation factor is frame time times move speed times 0.9, e.g. 0.02 × 5 ×
				// 0.9 = 0.09. Height is kept and only yaw is applied.
				Vector3 moveTo = Vector3.Slerp(nowPos,targetPos,Time.deltaTime * _moveSpeed * 0.9f);
				moveTo.y = _gun2Model.transform.position.y;
				_gun2Model.transform.position = moveTo;
				_gun2Model.transform.LookAt(targetPos);
				_gun2Model.transform.eulerAngles = new Vector3(0,_gun2Model.transform.eulerAngles.y,0);
			}
		}else {
			if(Vector3.Distance(nowPos,targetPos) >= 0.8f) {
				_isAssitClosing = true;
				WeaponAction.setFlyStateStatic(true,_gun2Model.transform);
			}
		}
	}
	
	/**辅助武器绑定 */
	private Vector3 getAssiteBindPos() {
		
		
		Vector3 pos;
		if(_weaponBind != null) {
			pos = _weaponBind.position;
		}else {
			UIManager.instance.tmp.position = _mTransform.position;
			UIManager.instance.tmp.rotation = _mTransform.rotation;
			UIManager.instance.tmp.Translate(-0.5f,1.2f,-0.2f);
			pos = UIManager.instance.tmp.position;
		}
		return pos;
	}
	#endregion
	
	#region renderupdate


	private float _joyStickSpeed;

	/// <summary>
	/// Hides the actor only when both the foot and a point 2 units above are off screen. Without a
	/// camera, the visibility state is left unchanged.
	/// </summary>
	private void updateRender() {
		GameCameraAction camera = MainMapControl.instance.mainCamera;
		if(camera != null && _mTransform != null) {
			Vector2 headPos = camera.camera.WorldToScreenPoint(_mTransform.position + new Vector3(0, 2, 0));
			Vector2 footPos = camera.camera.WorldToScreenPoint(_mTransform.position);
			bool headOut = headPos.x < 0 || headPos.y < 0 || headPos.x > Screen.width || headPos.y > Screen.height;
			bool footOut = footPos.x < 0 || footPos.y < 0 || footPos.x > Screen.width || footPos.y > Screen.height;
			if(headOut && footOut) {
				setRenderShow(false);
				return;
			}
			setRenderShow(true);
		}
	}
	
	/// <summary>
	/// Toggles every spawned part together. On show, it re-sends `guntype` so the reactivated
	/// animator has the current weapon type.
	/// </summary>
	private void setRenderShow(bool state) {
		_renderShow = state;
		if(_model) {
			_model.SetActive(state);
		}
		if(_gun1Model) {
			_gun1Model.SetActive(state);
		}
		if(_gun1Model2) {
			_gun1Model2.SetActive(state);
		}
		if(_gun2Model) {
			_gun2Model.SetActive(state);
		}
		if(_shadowObj) {
			_shadowObj.SetActive(state);
		}
		if(_runEffect) {
			_runEffect.gameObject.SetActive(state);
		}
		
		if(state && _animator != null && _gun1 != null) {
			_animator.SetInteger("guntype",_gun1.type);
		}
	}
	
	#endregion
	#endregion
	
	#region assetutil
	/// <summary>
	/// Takes the `SkinnedMeshRenderer` from the model's second child and loads the texture through
	/// `ResManager`, passing the renderer along for `loadedSkin`.
	/// </summary>
	public static void setRoleSkin(string name,Transform model) {
		
		SkinnedMeshRenderer render = model.GetChild(1).GetComponent<SkinnedMeshRenderer>();
		if(render != null) {
			ResManager.instance.load(name,loadedSkin,new object[]{render});
		}
		
	}
	
	/// <summary>
	/// Assigns the loaded texture only when the renderer, texture and material are all present.
	/// </summary>
	private static void loadedSkin(object res,object info) {
		object[] arr = info as object[];
		var render = arr[0] as Renderer;
		Texture skin = res as Texture;
		if(render && skin && render.material) {
			render.material.mainTexture = skin;
		}
	}
	
	/// <summary>
	/// A `backId` of 0 or less clears every child under "backPos". Otherwise old children are
	/// removed only once the new wing resource is found, so a missing resource keeps the previous
	/// wing.
	/// </summary>
	public static void setBackEffect(int backId, int lv, Transform model) {
		Transform backPos = null;
		if(model != null) {
			backPos = TransformUtil.GetTransform(model, "backPos");
		}
		if(backId <= 0) {
			TransformUtil.destroyAllChild(backPos);
			return;
		}
		
		string wingName = "model_wing_" + findWingModelByIdAndLv(backId,1);
		GameObject wing = ResManager.instance.getRes(wingName) as GameObject;
		if(wing != null && backPos != null) {
			TransformUtil.destroyAllChild(backPos);
			GameObject model1 = Instantiate(wing, Vector3.zero, Quaternion.identity) as GameObject;
			NGUITools.SetLayer(model1, model.gameObject.layer);
			model1.transform.parent = backPos;
			model1.transform.localPosition = Vector3.zero;
			model1.transform.localEulerAngles = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Reads `model` as [minLevel, modelId] pairs from the end and returns the first with minLevel
	/// ≤ lv. E.g. [[1,10],[5,20]] gives 20 for lv 6, 10 for lv 3 and 0 for lv 0. A missing config
	/// also returns 0.
	/// </summary>
	public static int findWingModelByIdAndLv(int backid,int lv) {
		WingConfig wc = GameData.instance.configData.getWingByConfigId(backid);
		if(wc != null) {
			for(int i = wc.model.Length - 1;i >= 0;--i) {
				if(wc.model[i][0] <= lv) {
					return wc.model[i][1];
				}
			}
		}
		return 0;
	}
	#endregion

	

	/// <summary>
	/// The label lives under the UI and the funnel was unparented, so neither is destroyed along
	/// with this object unless done here.
	/// </summary>
	private void OnDestroy() {
		if(_nameLabel) {
			Destroy(_nameLabel.gameObject);
		}
		if(_gun2Model) {
			Destroy(_gun2Model);
		}
	}
}
