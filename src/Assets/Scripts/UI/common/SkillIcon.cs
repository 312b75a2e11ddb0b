/*
 * Shows one active or passive skill in a skill list and sets its status markers from the player's
 * learned skills, gold and level. Both updateByConfig overloads store the skill and fill its icon,
 * name, description and level. They then toggle the not-active, can-learn, red-point and chongzhi
 * markers through static checks, which other code can also call with just a skill id. Ids above
 * 2999 are treated as active skills and the rest as passive. Clicks on the root, the clickArea
 * child or the up and down buttons all reach onClick with this icon and the clicked GameObject.
 */
using UnityEngine;

public class SkillIcon 
{
		//图标类
		public UISprite _icon;
		public UILabel _name;
		private UILabel _lv;
		private UILabel _des;
		public ActiveSkill _activeSkill;
		public PassiveSkill _passiveSkill;
		private UIEventListener _clickArea;
		private GameObject _canLearn;
		private GameObject _notLearn;
		private UILabel _learnLv;
	
		public UISprite _lockIcon;
		public UIButton upBtn;
		public UIButton downBtn;
		public UISprite selectIcon;
		public UISprite _redPoint;
		private GameObject _unActiveObj;
		private GameObject _chongzhi;

		public delegate void IconBtnClick (SkillIcon icon, GameObject btn);

		public IconBtnClick onClick;

		public Transform _transform;

		public SkillIcon (Transform tf)
		{
				this._transform = tf;
				this._icon = TransformUtil.tryGetCompoent<UISprite> (tf, "icon");
				this._name = TransformUtil.tryGetCompoent<UILabel> (tf, "name");
				this._des = TransformUtil.tryGetCompoent<UILabel> (tf, "des");
				this._lv = TransformUtil.tryGetCompoent<UILabel> (tf, "lv");

				this._clickArea = TransformUtil.tryGetCompoent<UIEventListener> (tf, "clickArea");
				if (this._clickArea != null) {
						this._clickArea.onClick = clickHandler;
				}
				// The root listener and clickArea both go to clickHandler, which reports the
				// GameObject the listener belongs to.
				if (tf.GetComponent<UIEventListener>()) {
					tf.GetComponent<UIEventListener>().onClick = clickHandler;
				}
				
				this.upBtn = TransformUtil.tryGetCompoent<UIButton> (tf, "upBtn");
				this.downBtn = TransformUtil.tryGetCompoent<UIButton> (tf, "downBtn");
				if (this.upBtn) {
						EventDelegate.Add (upBtn.onClick, btnHandler);
				}
				if (this.downBtn) {
						EventDelegate.Add (downBtn.onClick, btnHandler);
				}
				this._canLearn = TransformUtil.tryGetCompoent (tf, "canLearn");
				this._notLearn = TransformUtil.tryGetCompoent (tf, "notLearn");
				this._learnLv = TransformUtil.tryGetCompoent<UILabel> (tf, "notLearn/learnLv");
				this._lockIcon = TransformUtil.tryGetCompoent<UISprite> (tf, "lockIcon");
				this.selectIcon = TransformUtil.tryGetCompoent<UISprite> (tf, "selectIcon");
				this._redPoint = TransformUtil.tryGetCompoent<UISprite> (tf, "redPoint");
				this._unActiveObj = TransformUtil.tryGetCompoent (tf, "unActiveObj");
				this._chongzhi = TransformUtil.tryGetCompoent (tf, "chongzhi");
		}

		/// <summary>
		/// Button clicks carry no GameObject, so the clicked button is taken from UIButton.current,
		/// letting the receiver tell up from down.
		/// </summary>
		public void btnHandler ()
		{
				if (onClick != null) {
						onClick (this, UIButton.current.gameObject);
				}
		}

		public void clickHandler (GameObject go)
		{
				if (onClick != null) {
						onClick (this, go);
				}
		}

		public void updateByConfig (ActiveSkill data)
		{
				_activeSkill = data;
				RoleSkill roleSkill = GameData.instance.myPlayer.role.getSkill (data.id);
				// roleSkill is this exact skill if it has been learned. roleSkillTree is any
				// learned skill on the same tree, which blocks the can-learn marker.
				RoleSkill roleSkillTree = GameData.instance.myPlayer.role.getSkillByTree (data.skillTree);
				if (_icon) {
						IconMananger.instance.updateSkill (_icon, data);
				}

				if (_name) {
						_name.text = data.name;
				}
				if (_des) {
						_des.text = data.desc;
				}
				if (_lv) {
					
					if (roleSkill == null) {
						_lv.gameObject.SetActive(false);
					} else {
						_lv.gameObject.SetActive(true);
						_lv.text = roleSkill.lv + string.Empty;
					}
						
				}

				if (_unActiveObj) {
						_unActiveObj.SetActive (roleSkill == null);
				}
				if (_canLearn) {
					_canLearn.SetActive(canLearnSkillStatic(data.id) && roleSkillTree == null);
				}
				if (_lockIcon) {
					_lockIcon.gameObject.SetActive(false);
				}
				
				// The red point is updated only when a canLearn child exists, and it stays hidden
				// while canLearn shows.
				if (_redPoint && _canLearn) {
					_redPoint.gameObject.SetActive(shouldShowPoint() && !_canLearn.activeSelf);//升级按钮和可学习按钮不能同时出现
				}
				if (_chongzhi) {
					_chongzhi.gameObject.SetActive(shoulShowChongzhi(data.id));
				}
		}
		
		private bool shouldShowPoint() {
			// Uses the active skill if one was set on this icon, otherwise the passive one.
			return shouldShowPointStatic(_activeSkill!= null? _activeSkill.id: _passiveSkill.id);
		}
		
		public static bool shouldShowPointStatic(ActiveSkill skill) {
				if (skill == null) {
						return false;
				}
				return shouldShowPointStatic(skill.id);
		}

		public static bool shouldShowPointStatic(int id) {
			// A skill whose tree already holds a different owned skill never gets a red point. An
			// unlearned skill gets one when it can be learned. A learned one gets one when gold
			// covers skillLvGold of the user level row matching its current level and the player's
			// level is above that level. Example: at skill level 10 with enough gold, player level
			// 12 gives true and player level 10 gives false.
			bool chongzhi = shoulShowChongzhi(id);
			if (chongzhi) {
				return false;
			}
			
			RoleSkill roleSkill = GameData.instance.myPlayer.role.getSkill(id);
			 if (roleSkill == null) {
				if (canLearnSkillStatic(id)) {
					return true;
				}
			} else {
				UserLvConfig nextLv = GameData.instance.configData.getUserLv(roleSkill.lv);
				if (GameData.instance.myPlayer.gold >= nextLv.skillLvGold
						&& GameData.instance.myPlayer.playerLevel > roleSkill.lv) {
						return true;
				}
			}
			return false;
		}

		public static bool shoulShowChongzhi(int id) {			
			int skillTree = 0;
			if (id > 2999) {//主动技能
				ActiveSkill skill = GameData.instance.configData.getActiveSkill(id);
				if (skill != null) {
					skillTree = skill.skillTree;
				}
			} else {//被动技能
				PassiveSkill skill = GameData.instance.configData.getPassiveSkill(id);
				if (skill != null) {
					skillTree = skill.skillTree;
				}
			}
			
			// Returns true when the player owns a skill on the same tree with a different id; an
			// unknown id gives tree 0. The owned id comes from skill, or from skill2 when skill is
			// null.
			RoleSkill roleSkill = GameData.instance.myPlayer.role.getSkillByTree(skillTree);
			int mySkillId = 0;
			if (roleSkill != null) {
				mySkillId = roleSkill.skill == null? roleSkill.skill2.id : roleSkill.skill.id;
			}
			
			return roleSkill != null && !(id == mySkillId);    		
    	}
		
		public static bool canLearnSkillStatic(int id) {
				ActiveSkill activeSkill = null;
				PassiveSkill passiveSkill = null;
				if (id > 2999) {
						activeSkill = GameData.instance.configData.getActiveSkill (id);
				} else {
						passiveSkill = GameData.instance.configData.getPassiveSkill (id);
				}
				int learnGold = activeSkill != null ? activeSkill.learnGold : passiveSkill.learnGold;
				int learnLv = activeSkill != null ? activeSkill.learnLv : passiveSkill.learnLv;
		
				// All three tests must hold: gold at least learnGold, level at least learnLv, and
				// this id not yet learned. Example: learnLv 20 with player level 20 passes the
				// level test.
				if (GameData.instance.myPlayer.gold >= learnGold 
					&& GameData.instance.myPlayer.playerLevel >= learnLv
						&& GameData.instance.myPlayer.role.getSkill (id) == null) {
						return true;
				}
				return false;
		}

		public void updateByConfig (PassiveSkill data)
		{
				_passiveSkill = data;
				RoleSkill roleSkill = GameData.instance.myPlayer.role.getSkill (data.id);
				RoleSkill roleSkillTree = GameData.instance.myPlayer.role.getSkillByTree (data.skillTree);
				if (_icon) {
						IconMananger.instance.updateSkill (_icon, data);
				}
				
				if (_name) {
						_name.text = data.name;
				}
				if (_des) {
						_des.text = data.desc;
				}
				
				// _notLearn is always hidden here, while the active overload leaves it untouched.
				if (_notLearn) {
						_notLearn.SetActive (false);
  
				}
			
				if (_lv) {
						if (roleSkill == null) {
								_lv.gameObject.SetActive (false);
								 
						} else {
								_lv.gameObject.SetActive (true);
								_lv.text = roleSkill.lv + string.Empty;
						}
				}
		
				if (_unActiveObj) {
						_unActiveObj.SetActive (roleSkill == null);
				}
				if (_canLearn) {
						_canLearn.SetActive (canLearnSkillStatic (data.id) && roleSkillTree == null);
				}
				if (_redPoint && _canLearn) {
					_redPoint.gameObject.SetActive (shouldShowPoint() && !_canLearn.activeSelf);//升级按钮和可学习按钮不能同时出现
				}
				if (_chongzhi) {
					_chongzhi.gameObject.SetActive(shoulShowChongzhi(data.id));
				}
		}
}
