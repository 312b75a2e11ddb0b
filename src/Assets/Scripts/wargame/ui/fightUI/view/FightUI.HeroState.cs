/*
 * Binds one hero slot in the fight UI to either a HeroData or a PlayerRoleData. The constructor
 * caches the child widgets under the given transform. initUI fills the icon, background, assist
 * weapon and HP from whichever source is set, preferring data when both are present. setCurHp then
 * keeps the HP bar and the death marker in step with the current HP.
 */
using UnityEngine;

public partial class FightUI{
	public class HeroState {
		public UISprite icon;
		public UISprite bg;
		public UIProgressBar hpBar;
		
		public HeroData data;
		public PlayerRoleData role;
		public Transform transform;
		
		public float curHp;
		public float maxHp;
		public WeaponData _assitWeapon;
		public HeroAction action;
		public GameObject dieObj;
		public GameObject leaveObj;
		
		public HeroState( Transform tf ) {
			this.transform = tf;
			this.icon = tf.Find( "icon" ).GetComponent<UISprite>();
			this.bg = TransformUtil.tryGetCompoent<UISprite>( tf, "bg" );
			this.hpBar = tf.Find( "hpBar" ).GetComponent<UIProgressBar>();
			this.dieObj = tf.Find( "dieObj" ).gameObject;
			this.leaveObj = tf.Find( "leaveObj" ).gameObject;
		}
		
		public void initUI() {
			this.dieObj.SetActive( false );
			
			// With neither source set, only the death marker is hidden, and the bar and leave
			// marker keep whatever state they had.
			if( this.data == null && this.role == null ) {
				return;
			}
			if( this.data != null ) {
				HeroIcon.updateIcon( this.icon, this.data.config );
				if( this.bg ) {
					IconMananger.instance.loadIcon( this.bg, "pre_ui_com_hero_icon_atlas", "bg_" + this.data.militaryConfig.lv );
				}
				this._assitWeapon = this.data.getAssistantWeaponData();
				this.curHp = this.data.life;
				this.maxHp =  this.data.life;
			} else if( this.role != null ) {
				IconMananger.instance.updatePlayerFaceIcon( this.icon, this.role.roleConfig.id );
				this._assitWeapon = this.role.weapons[0];
				this.curHp = this.role.hp;
				this.maxHp = this.role.hp;
			} else {
				return;
			}
			
			this.setCurHp( (int)curHp );
			this.dieObj.SetActive( false );
			this.leaveObj.SetActive( false );
		}
		
		public void setCurHp( int hp ) {
			curHp = hp;
			// maxHp must already be set by initUI, since a zero maxHp would make this division
			// invalid; for example, hp 30 with maxHp 120 gives a bar value of 0.25, and any hp at
			// or below zero shows dieObj.
			this.hpBar.value = curHp / maxHp;
			this.dieObj.SetActive( hp <= 0 );
		}
	}
}
