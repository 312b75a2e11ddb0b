/*
 * Wraps one active-skill button. The constructor caches child widgets and routes the
 * UIEventListener click to the onClick delegate. initUI sets the sprite and total cooldown from
 * data. updateCD, called per frame, lowers curCD by Time.deltaTime and shows the shield overlay
 * until the cooldown reaches zero.
 */
using UnityEngine;

public partial class FightUI {
	
	private class SkillBtn{
		public delegate void IconCilck( SkillBtn icon );
		public int idx;
		public IconCilck onClick;
		public UISprite icon;
		public UISprite shieldBar;
		public GameObject shield;
		public UILabel timeMes;
		public float curCD;
		public float totalCD;
		public Transform transform;
		public ActiveSkill data;
		
		public SkillBtn( Transform tf ) {
            this.transform = tf;
            this.shield = tf.Find("shield").gameObject;
            this.shieldBar = tf.Find("shieldBar").GetComponent<UISprite>();
            this.timeMes = tf.Find("timeMes").GetComponent<UILabel>();
            this.icon = tf.GetComponent<UISprite>();
            tf.GetComponent<UIEventListener>().onClick = this.clickHandler;
            NGUITools.SetActive( shieldBar.gameObject, false );
		}
		
		private void clickHandler( GameObject go ) {
			// onClick must be assigned before the first click, because it is invoked here without
			// a null check.
			this.onClick(this);
		}
		
		public void initUI() {
			this.icon.spriteName = "icon_skill_btn_" + this.data.iconID;
			this.curCD = 0;
			this.totalCD = this.data.skillCD;
		}
		
		public void updateCD() {
			this.subCurCD( Time.deltaTime );
		}
		
		public void setCurCD( float time ) {
			curCD = time;
			if (curCD > 0){
				this.setShield( true );
				// The fill shows the fraction of cooldown remaining; for example, curCD 3 of
				// totalCD 12 gives 0.25, and a value pushed below zero by subCurCD is clamped to 0
				// in the else branch.
				this.shieldBar.fillAmount = curCD/totalCD;
			}else{
				this.curCD = 0;
				this.setShield( false );
			}
		}
		
		private void subCurCD( float cd ) {
			if (curCD <= 0) {
				return;
			} else {
				this.setCurCD( curCD - cd );
			}
		}
		
		private bool _isShieldActive;
		
		private void setShield( bool state ) {
			// Returning early skips SetActive when the state is unchanged, so per-frame updates
			// don't re-toggle the overlay.
			if (this._isShieldActive == state) {
				return;
			}
			
			this._isShieldActive = state;
			
			NGUITools.SetActive( this.shieldBar.gameObject,state );
		}
	}
}
