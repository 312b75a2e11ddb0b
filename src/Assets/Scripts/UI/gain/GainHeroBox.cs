/*
 * Reward box for a new hero: it shows the GainHero's heroData in a HeroIcon and plays the raise
 * sound.
 */
using UnityEngine;

public class GainHeroBox : GainBoxBase
{
		private HeroIcon _heroIcon;

		public GainHeroBox ()
		{

		}

		public override void init (Transform transformIn)
		{
				base.init (transformIn);
				_heroIcon = new HeroIcon (transformIn.Find ("heroMes"));
		}

		protected override void updateByData (object dataIn)
		{
				base.updateByData (dataIn);
				_heroIcon.updateByData ((dataIn as GainItemManager.GainHero).heroData);	
				SoundController.instance.playUI("sound_raise");
		}

		/// <summary>
		/// Passes the top-or-bottom state on to the hero icon's camera.
		/// </summary>
		public override void topOrBottomUI (bool isTop)
		{
				_heroIcon.resetCamera (isTop);
		}
}
