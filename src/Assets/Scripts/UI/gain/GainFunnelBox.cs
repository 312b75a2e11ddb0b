/*
 * Reward box for a FunnelData: after the shared effect it fills the FunnelIcon under the Funnel
 * child and plays the raise sound.
 */
using UnityEngine;

public class GainFunnelBox : GainBoxBase
{
		private FunnelIcon _funnel;

		public GainFunnelBox ()
		{

		}

		public override void init (Transform transformIn)
		{
				base.init (transformIn);
				_funnel = new FunnelIcon (transformIn.Find ("Funnel"));
		}


		protected override void updateByData (object data)
		{
				base.updateByData (data);
				_funnel.updateByData(data as FunnelData);
				SoundController.instance.playUI("sound_raise");
		}
}
