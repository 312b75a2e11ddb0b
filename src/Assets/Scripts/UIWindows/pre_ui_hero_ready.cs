/*
 * Drives a hero roster window made of a scrollable grid of hero icons and four formation slots.
 * The player fills a slot by dragging an icon onto it or by pressing an icon's up/down button.
 * Every change goes through myPlayer.setCurFightHero with a one-based slot number, and updateList
 * then redraws the slots and each icon's button state. Slot i is usable only while playerLevel is
 * at least lvs[i]. open subscribes fightDragEnd to the static drag-end event and close removes it;
 * close also sends message 137 when the four fight hero IDs differ from those captured by
 * updateByModle.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroMainSubReadyUI : WindowBase
{
	/// <summary>
	/// Template cell that addHeroIcon clones once per hero into the grid.
	/// </summary>
	private UnityEngine.GameObject _gridPre;
	private UIScrollView _heroView;
	private UIGrid _grid;
	private List<HeroIcon> _heroIcons;

	private List<GameObject> _fightObjs = new List<GameObject> ();
	private UIButton _leftBtn;
	private UIButton _rightBtn;

	private HeroReadyFightObj _readyFight0;
	private HeroReadyFightObj _readyFight1;
    private HeroReadyFightObj _readyFight2;
	private HeroReadyFightObj _readyFight3;
	/// <summary>
	/// Fight hero IDs of the four slots, captured by updateByModle; close compares them, in order,
	/// with the current IDs.
	/// </summary>
	private int[] _oldSelectionIdx;
	private HeroReadyFightObj[] _fights;

    /// <summary>
    /// Indexed by slot idx 0 to 3, the same index as _fights.
    /// </summary>
    int[] lvs = new int[] { 0, 10, 15, 20 };//玩家等级开放上阵等级
    public override void initComponent()
    {
        base.initComponent();
        _heroIcons = new List<HeroIcon>();
		_leftBtn = _transform.Find("leftBtn").GetComponent<UIButton> ();
		_rightBtn = _transform.Find("rightBtn").GetComponent<UIButton> ();
		_heroView = _transform.Find("heroView").GetComponent<UIScrollView>();
		_grid = _transform.Find("heroView/grid").GetComponent<UIGrid>();
		_gridPre = _grid.transform.Find("pre_ui_hero_ui_grid").gameObject;

		// Each slot gets its zero-based index; the player API takes idx + 1.
		_readyFight0 = new HeroReadyFightObj(_transform.Find("heroReadyFight0"),0);
		_readyFight1 = new HeroReadyFightObj(_transform.Find("heroReadyFight1"),1);
        _readyFight2 = new HeroReadyFightObj(_transform.Find("heroReadyFight2"), 2);
		_readyFight3 = new HeroReadyFightObj(_transform.Find("heroReadyFight3"),3);
		_fights = new HeroReadyFightObj[]{_readyFight0,_readyFight1,_readyFight2,_readyFight3};
		
		EventDelegate.Add(_leftBtn.onClick,new EventDelegate.Callback(leftHandler));
		EventDelegate.Add(_rightBtn.onClick,new EventDelegate.Callback(rightHandler));
		
		// assitClick expects these objects to be direct children of the slot root, because it
		// compares go's parent with each slot transform.
		_readyFight0.transform.Find("click").GetComponent<UIEventListener>().onClick = assitClick;
		_readyFight1.transform.Find("click").GetComponent<UIEventListener>().onClick = assitClick;
        _readyFight2.transform.Find("click").GetComponent<UIEventListener>().onClick = assitClick;
		_readyFight3.transform.Find("click").GetComponent<UIEventListener>().onClick = assitClick;
		_readyFight0.transform.Find("heroMes").GetComponent<UIEventListener>().onClick = assitClick;
		_readyFight1.transform.Find("heroMes").GetComponent<UIEventListener>().onClick = assitClick;
        _readyFight2.transform.Find("heroMes").GetComponent<UIEventListener>().onClick = assitClick;
		_readyFight3.transform.Find("heroMes").GetComponent<UIEventListener>().onClick = assitClick;
		
		// Moving the template out of the grid keeps it out of the grid's children, so
		// destroyAllChild and Reposition leave it alone.
		_gridPre.transform.parent = _transform;
		_gridPre.SetActive(false);
        addUpdateEvent("hero_data_change", heroChangeHandler);
        addUpdateEvent("hero_data_add", heroAddHandler);
		addUpdateEvent("hero_dismiss_ok",dismissHandler);
		
		EventDelegate.Add(_leftBtn.onClick, leftHandler);
		EventDelegate.Add(_rightBtn.onClick, rightHandler);
		
		// The true argument also collects inactive children, so a drop anywhere inside a slot,
		// shown or hidden, reaches fightDrop.
		for (int i = 0; i<_fights.Length; i++) {
			var tmp = _fights[i].transform.GetComponentsInChildren<UIEventListener>(true);
			for(int a = 0;a < tmp.Length; a++){
				tmp[a].onDrop = fightDrop;
			}
		}
	}
	private void freshHandler(EventBase eb){
		updateList ();
	}
	
	/// <summary>
	/// Runs on every drag end while the window is open. If the dragged object came from a slot,
	/// that slot is emptied first. fightDrop then places the hero on the hovered slot, if there is
	/// one. Dragging from one slot to another therefore moves the hero, and dropping where no slot
	/// is found only removes it.
	/// </summary>
	void fightDragEnd (GameObject go) {
		if (UIDragDropItem.current == null) {
			return;
		}
		GameObject draggedObj = UIDragDropItem.current.gameObject;
		ParamMono paramMono = draggedObj.GetComponent<ParamMono> ();
		if (paramMono == null) {
			return;
		}
		HeroReadyFightObj readyObj = paramMono.p5 as HeroReadyFightObj;
		if (readyObj != null) GameData.instance.myPlayer.setCurFightHero(readyObj.idx+1,0);//清空阵型上的英雄信息
		if (UICamera.hoveredObject != null) {
			fightDrop(UICamera.hoveredObject,go);
		}
		
		updateList();
	}
	
	/// <summary>
	/// The dragged hero comes from the dragged object's ParamMono: p5 is either a grid HeroIcon or
	/// a HeroReadyFightObj, in which case that slot's heroIcon is used. The target slot comes from
	/// the ParamMono on go's parent, which is either the slot root or heroMes.
	/// </summary>
	void fightDrop (GameObject go, GameObject go2)
	{
		Debug.Log(go.name+", "+go2.name);
		if (UIDragDropItem.current == null) {
			return;
		}
		GameObject draggedObj = UIDragDropItem.current.gameObject;
		ParamMono paramMono = draggedObj.GetComponent<ParamMono>();
		HeroIcon dragedIcon = (paramMono != null)?paramMono.p5 as HeroIcon : null;
		if(dragedIcon == null && paramMono != null && paramMono.p5 is HeroMainSubReadyUI.HeroReadyFightObj){
			dragedIcon = (paramMono.p5 as HeroMainSubReadyUI.HeroReadyFightObj).heroIcon;
		}
		if (dragedIcon == null) {
			return;
		}
		ParamMono paramMono2 = (go.transform.parent).GetComponent<ParamMono>();
		HeroReadyFightObj heroReadyFightObj = (paramMono2 != null)?paramMono2.p5 as HeroReadyFightObj : null;
		if (heroReadyFightObj == null) {
			return;
		}
		if(dragedIcon != null && heroReadyFightObj!= null){
			HeroData d = dragedIcon.data;
			if(d != null){
                // Example: a level 12 player dropping on idx 2 fails, because lvs[2] is 15, and
                // gets the error sound and tooltip.
                if (GameData.instance.myPlayer.playerLevel >= lvs[heroReadyFightObj.idx])
                {
                    GameData.instance.myPlayer.setCurFightHero(heroReadyFightObj.idx + 1, d.id);
                    updateList();
                    SoundController.instance.playUI("sound_changerole");
                    // iconClickHandler looks for this event name while guide 5 is running.
                    MvcEventDispatcher.instance.dispatch(new EventBase("fight_hero_drop_ok"));
                    SoundController.instance.playUI("sound_hero_" + d.config.id);
                }
                else {
                    SoundController.instance.playUI("sound_wrong");
                    ToolTipManager.instance.showNormalMes("等级不足");
                }
			}else{
				// A grid icon without HeroData was built from a config only, so it cannot be
				// placed.
				SoundController.instance.playUI("sound_wrong");
				ToolTipManager.instance.showNormalMes("该英雄还没招募");
			}
		}

	}
	
	/// <summary>
	/// Shows each slot's noOpen overlay while playerLevel is below that slot's lvs entry; a slot
	/// with no noOpen child is skipped.
	/// </summary>
	private void updateFightOpen(){
		for (int i = 0; i<_fights.Length; i++) {
			var tmp = _fights[i].transform.Find("noOpen");
			if(tmp){
                tmp.gameObject.SetActive( GameData.instance.myPlayer.playerLevel<lvs[i]);
			}
		}
	}
	
	/// <summary>
	/// Slots and icons are drawn first, and then the current IDs are stored as the baseline that
	/// close compares against.
	/// </summary>
	public override void updateByModle (object initData)
	{

		updateFightOpen ();
		updateCurFight ();
		initHeros ();
		_oldSelectionIdx = new int[]{GameData.instance.myPlayer.curFightHeroID,GameData.instance.myPlayer.curFightHeroID2,
			GameData.instance.myPlayer.curFightHeroID3,GameData.instance.myPlayer.curFightHeroID4};
	}
	/// <summary>
	/// Rebuilds the grid from scratch. Old cells are destroyed, heroes from getHerosByType(-1) are
	/// sorted, and one icon per hero is named icon1000, icon1001 and so on in sorted order.
	/// </summary>
	private void initHeros(){
		TransformUtil.destroyAllChild(_grid.transform);
		_heroIcons.Clear();
		List<int> curArr = new List<int>();
		var hs = GameData.instance.configData.getHeroConfigByType(-1,1);
		var heros = GameData.instance.myPlayer.getHerosByType(-1);
		CollectionUtil.PaoSort(heros,heroDataSortCampare);
		for(int i = 0;i<heros.Count;i++){
			addHeroIcon(heros[i]).transform.gameObject.name = "icon" +(1000 + i);
			curArr.Add(heros[i].config.id);
		}

		resetView();
	}
	private void updateCurFight(){
		for (int i = 0; i<_fights.Length; i++) {
			
			HeroData hd = GameData.instance.myPlayer.getCurFightHero(i+1);
			_fights[i].updateUI(hd);
		}
	}
	/// <summary>
	/// Returns n2 - n1, which is positive when d2 scores higher; that is the usual form of a
	/// comparer for descending score.
	/// </summary>
	private int heroDataSortCampare(HeroData d1,HeroData d2){
		int n1 = getHDCompareV(d1);
		int n2 = getHDCompareV(d2);
		return n2 - n1;
	}
	/// <summary>
	/// A hero in the first two entries of getCurFightHeros gets 200 and one in a later entry gets
	/// 100, plus quality × 10. Example: a quality-3 hero in the third entry scores 100 + 30 = 130,
	/// while an idle quality-5 hero scores 50.
	/// </summary>
	private int getHDCompareV(HeroData h){
		int n1 = 0;
		var curs = GameData.instance.myPlayer.getCurFightHeros();
		for(int i = 0;i<curs.Count;i++){
			if(curs[i] != null && curs[i].id == h.id){
				n1 += i<2?200:100;
				break;
			}
		}
		n1 +=(int)h.config.quality*10;
		
		return n1;
	}
	/// <summary>
	/// Refreshes slot and icon state in place without rebuilding the grid.
	/// </summary>
	private void heroChangeHandler (EventBase e){
		var dobj = ((EventSimpleParam)e).dObjParams;
		var oldData = dobj["oldData"] as HeroData;
		var newData = dobj["newData"] as HeroData;
		updateList ();
	}
	/// <summary>
	/// A new hero needs a new cell, so the whole grid is rebuilt.
	/// </summary>
	private void heroAddHandler(EventBase e){
		initHeros ();
	}
	/// <summary>
	/// Removes the first icon whose config heroID matches the dismissed hero. Destroy takes effect
	/// only at the end of the frame, so the cell is detached first to keep it out of the Reposition
	/// that resetView runs right away.
	/// </summary>
	private void dismissHandler(EventBase e){
		var heroD = (e as EventSimpleParam).objParams as HeroData;
		for (int i = 0; i<_heroIcons.Count; i++) {
			if (heroD.config.heroID == _heroIcons[i].config.heroID) {
				_heroIcons[i].transform.parent = null;
				GameObject.Destroy(_heroIcons[i].transform.gameObject);
				_heroIcons.RemoveAt(i);
				break;
			}
		}
		updateCurFight ();
		resetView ();
	}
	/// <summary>
	/// Opens the detail window with the slot's HeroData; clicks on an empty slot do nothing.
	/// </summary>
	private void assitClick(GameObject go){
		for(int i = 0; i<_fights.Length;i++){
			if(_fights[i].transform.gameObject == go.transform.parent.gameObject && !_fights[i].getIsNull()){
				UIManager.instance.loadWindow("pre_ui_hero_detail2",_fights[i].heroIcon.data,null,null,true,true,0.5f,3);
				
			}
		}
	}
	/// <summary>
	/// _curScrollValue goes back to 0 so the arrow buttons step from the start position that
	/// ResetPosition restores.
	/// </summary>
	public void resetView(){
		_grid.Reposition ();
		_heroView.ResetPosition ();
		_curScrollValue = 0;
	}
	/// <summary>
	/// Icons without data keep their config-only look; only owned heroes get their up/down state
	/// recomputed.
	/// </summary>
	public void updateList(){
		updateCurFight ();
		foreach (HeroIcon icon  in _heroIcons) {
			if(icon.data != null){
				updateOnIcon(icon,(icon.data));
			}
		}
	}
	private float _curScrollValue = 0;
	/// <summary>
	/// Moves one step left; the drag amount is clamped to 0..1.
	/// </summary>
	private void leftHandler(){
        float add = getScrollAddValue();
        if (add>0)
        {
            _curScrollValue = Mathf.Clamp01(_curScrollValue - add);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
	}
	private void rightHandler(){
        float add = getScrollAddValue();
        if (add > 0)
        {
            _curScrollValue = Mathf.Clamp01(_curScrollValue + add);
            _heroView.SetDragAmount(_curScrollValue, 0, false);
        }
	}
	/// <summary>
	/// Assumes five cells are visible at once. With n icons there are n - 5 steps, so each press
	/// moves 1/(n - 5); for example, 9 icons give 0.25, and four presses take the view from 0 to 1.
	/// With five or fewer icons the value is not positive, so both handlers do nothing.
	/// </summary>
	private float getScrollAddValue(){
        if (_heroIcons.Count == 5)
        {
            return -1;
        }
		return 1/((float)_heroIcons.Count-5);
	}
	/// <summary>
	/// Clones the template and wraps the clone in a HeroIcon; a null data draws the icon from
	/// config. A ParamMono on both the cell and its inner icon points back to the HeroIcon, which
	/// is how the drag code finds the dragged hero. Both objects send clicks to iconClickHandler,
	/// and both buttons share upDownHandler.
	/// </summary>
	private HeroIcon addHeroIcon(HeroData data,HeroConfig config = null){
		GameObject item = NGUITools.AddChild (_grid.gameObject, _gridPre);
		NGUITools.SetActive (item, true);
		HeroIcon hi = new HeroIcon (item.transform);
		if (data != null) {
			updateOnIcon(hi,data);
		} else {
			updateOnIcon(hi,null);
			hi.updateByConfig(config);
		}
		hi.canCall.SetActive (false);
		hi._heroIcon.gameObject.AddComponent<ParamMono> ().p5 = hi;
		item.AddComponent<ParamMono> ().p5 = hi;
		_heroIcons.Add (hi);
		item.GetComponent<UIEventListener> ().onClick = iconClickHandler;
		hi._heroIcon.gameObject.GetComponent<UIEventListener> ().onClick = iconClickHandler;
		if (hi.upBtn) {
			EventDelegate.Add(hi.upBtn.onClick,upDownHandler);
		}
		if(hi.downBtn){
			EventDelegate.Add(hi.downBtn.onClick,upDownHandler);
		}
		return hi;
	}
	/// <summary>
	/// With null data, the up button is shown but disabled, the down button and ready markers are
	/// hidden, and the star experience bar and text are shown.
	/// </summary>
	private void updateOnIcon(HeroIcon icon,HeroData hd){
		if(hd == null){
			if(icon.upBtn){
				icon.upBtn.gameObject.SetActive(true);
				icon.upBtn.isEnabled = false;
			}
			if(icon.downBtn){
				icon.downBtn.gameObject.SetActive(false);
			}
			if(icon._heroReady){
				icon._heroReady.gameObject.SetActive(false);
			}
			if(icon._assistHeroReady){
				icon._assistHeroReady.gameObject.SetActive(false);
			}
			if(icon._starExpBar){
				icon._starExpBar.gameObject.SetActive(true);
			}
			if(icon._starExpText){
				icon._starExpText.gameObject.SetActive(true);
			}
			return;
		}
		icon.updateByData(hd);
		if(icon.canCall){
			icon.canCall.SetActive(false);
		}
		// The up button shows when the hero is in none of the four slots, and the down button
		// shows when it is in one.
		if(icon.upBtn){
			bool n1 = GameData.instance.myPlayer.curFightHeroID == hd.id ||
				GameData.instance.myPlayer.curFightHeroID3 == hd.id ||
				GameData.instance.myPlayer.curFightHeroID2 == hd.id ||
                GameData.instance.myPlayer.curFightHeroID4 == hd.id;
			icon.upBtn.gameObject.SetActive(!n1);
			icon.downBtn.gameObject.SetActive(n1);
			icon.upBtn.isEnabled = true;
		}
		if(icon._starExpBar){
			icon._starExpBar.gameObject.SetActive(false);
		}
		if(icon._starExpText){
			icon._starExpText.gameObject.SetActive(false);
		}
		if(icon._heroReady){
			icon._heroReady.gameObject.SetActive(true);
		}
		if(icon._assistHeroReady){
			icon._assistHeroReady.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Returns early while guide 5's current step waits for fight_hero_drop_ok. Owned heroes open
	/// the detail window; otherwise message 210 is sent with the config heroID.
	/// </summary>
	private void iconClickHandler(GameObject obj){
        if (GuidControl.instance.isRunning(5) && GuidControl.instance.getGuid(5).curStep != null && GuidControl.instance.getGuid(5).curStep.eventName == "fight_hero_drop_ok")
        {
            Debug.LogWarning("guid 5 is running");
            return;
        }
		HeroIcon icon = getIconByObj(obj);
		if (icon.data != null) {
			UIManager.instance.loadWindow ("pre_ui_hero_detail2", icon.data,null,null,true,true,0.5f,3);
		} else {
			NetManager.instance.sendProtoParams(210,new object[]{icon.config.heroID});
            
		}
	}
    /// <summary>
    /// 点击上场按钮和下场按钮的事件
    /// </summary>
	private void upDownHandler(){
        if (GuidControl.instance.isRunning(3))
        {
            Debug.LogWarning("guid 3 is running");
            return;
        }
		// UIButton.current is the pressed button, and its parent is the icon cell that
		// getIconByObj matches.
		HeroIcon icon = getIconByObj((UIButton.current.transform.parent.gameObject));
		HeroData[] hdArr = new HeroData[]{
		GameData.instance.myPlayer.curFightHero,
		GameData.instance.myPlayer.curFightHero2,
		GameData.instance.myPlayer.curFightHero3,
        GameData.instance.myPlayer.curFightHero4
		};
        if (icon.upBtn == UIButton.current)
        {
            int curIdx = -1;
            // The loop runs from the last slot down and overwrites curIdx, so it ends at the
            // lowest empty slot the player's level allows. Example: slots 0 and 2 empty at level
            // 15 give curIdx 0. If no slot qualifies, slot 0 is overwritten.
            for (int i = hdArr.Length - 1; i >= 0; i--)
            {
                if (hdArr[i] == null && GameData.instance.myPlayer.playerLevel >= lvs[i])
                {
                    curIdx = i;
                }
            }
            if (curIdx < 0)
            {
                curIdx = 0;
            }
            GameData.instance.myPlayer.setCurFightHero(curIdx + 1, icon.data.id);
        }
        else {
            // Down clears only the first slot that holds this hero.
            for (int i = 0; i < hdArr.Length; i++)
            {
                if (hdArr[i] != null && hdArr[i].id == icon.data.id)
                {
                    GameData.instance.myPlayer.setCurFightHero(i + 1, 0);
                    break;
                }
            }
        }
      
		updateList ();
	}
	/// <summary>
	/// Matches obj either as the cell itself or as a direct child of it; returns null when nothing
	/// matches.
	/// </summary>
	private HeroIcon getIconByObj(GameObject obj){
		foreach (HeroIcon icon in _heroIcons) {
			if((icon.transform).gameObject == obj || 	(icon.transform).gameObject == obj.transform.parent.gameObject){
				return icon;
			}
		}
		return null;
	}
	/// <summary>
	/// On returning to top, slot and icon state is reapplied from the player data.
	/// </summary>
	public override void  topOrBottomUI (bool isTop)
	{
		_readyFight0.heroIcon.resetCamera(isTop);
		_readyFight1.heroIcon.resetCamera(isTop);
		if (isTop) {
			updateList ();
		}
	}
	/// <summary>
	/// Grid cells are destroyed on close, so updateByModle must rebuild them. Message 137 is sent
	/// only when the four IDs differ from the snapshot, as judged by isArryEquipOrder.
	/// </summary>
	public override void close ()
	{
		base.close ();
		TransformUtil.destroyAllChild (_grid.transform);
		_heroIcons.Clear ();
		int[] ids = new int[]{GameData.instance.myPlayer.curFightHeroID,GameData.instance.myPlayer.curFightHeroID2,
			GameData.instance.myPlayer.curFightHeroID3,GameData.instance.myPlayer.curFightHeroID4};
		if (!CollectionUtil.isArryEquipOrder (ids, _oldSelectionIdx)) {
			NetManager.instance.sendProtoParams (137, new object[]{ids [0],ids [1],ids[2],ids[3]});
		}
		CustomUIEvent.staticDragEnd -= fightDragEnd;
	}
	public override void open ()
	{
		base.open ();
		CustomUIEvent.staticDragEnd += fightDragEnd;
	}
	/// <summary>
	/// Wraps one formation slot. It stores itself as p5 on the ParamMono of both heroMes and the
	/// slot root, so drop and drag code can get from either object back to the slot and its idx.
	/// _noneSp and heroMes are always shown opposite each other.
	/// </summary>
	private class HeroReadyFightObj
	{
		private Transform _transform;
		public UISprite _noneSp;
		private GameObject _heroMes;
		public HeroIcon heroIcon;
		private bool _isNull;
		public int idx;
		public ParamMono paramMon;
		public HeroReadyFightObj(Transform tf,int idx){
			_transform = tf;
			this.idx = idx;
			_noneSp = TransformUtil.tryGetCompoent<UISprite>(tf,"noneSp");
			_heroMes = tf.Find("heroMes").gameObject;
			paramMon = _heroMes.GetComponent<ParamMono>();
			paramMon.p5 = this;
			heroIcon = new HeroIcon(_heroMes.transform);
			if(_noneSp){
				NGUITools.SetActive(_noneSp.gameObject,false);
			}
			tf.gameObject.AddComponent<ParamMono> ().p5 = this;
		}
		/// <summary>
		/// Null data marks the slot empty, showing the empty sprite and hiding heroMes.
		/// </summary>
		public void updateUI(HeroData data){
			if (data == null) {
				setNull(true);
				heroIcon.updateByData(null);
			} else {
				setNull(false);
				heroIcon.updateByData(data);
			}
		}
		public void setNull(bool isNull){
			_isNull = isNull;
			if (_noneSp) {
				NGUITools.SetActive(_noneSp.gameObject,isNull);
			}
			NGUITools.SetActive(_heroMes,!isNull);
		}
		public bool getIsNull(){
			return _isNull;
		}
		public Transform transform{
			get{
				return _transform;
			}
		}
	}
}
