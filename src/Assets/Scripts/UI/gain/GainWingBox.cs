/*
 * Reward box for a wing: it hands the WingData to the WingIcon under the Wing child, then plays
 * the raise sound.
 */
using UnityEngine;

public class GainWingBox : GainBoxBase
{
		private WingIcon _wing;

		public GainWingBox ()
		{

		}

		public override void init (Transform transformIn)
		{
				base.init (transformIn);
				_wing = new WingIcon (transformIn.Find ("Wing"));
		}

		protected override void updateByData (object data)
		{
				base.updateByData (data);
				_wing.updateByGainBox (data as WingData);
				SoundController.instance.playUI("sound_raise");
		}
}
