/*
 * Reward box for a weapon: it fills the WeaponIcon under the weapon child from WeaponData, passing
 * 0 as the second argument, then plays the raise sound.
 */
using UnityEngine;

public class GainWeaponBox : GainBoxBase
{
		private WeaponIcon _weapon;

		public GainWeaponBox ()
		{

		}

		public override void init (Transform transformIn)
		{
				base.init (transformIn);
				_weapon = new WeaponIcon (transformIn.Find ("weapon"));
		}

		protected override void updateByData (object data)
		{
				base.updateByData (data);
				_weapon.updateByData ((data) as WeaponData, 0);
				SoundController.instance.playUI("sound_raise");
		}
}
