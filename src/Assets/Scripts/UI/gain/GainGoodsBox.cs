/*
 * Reward box for goods, holding a GoodsIcon built on the itemMesIcon child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GainGoodsBox : GainBoxBase
{
		private GoodsIcon _icon;
		private GameObject _prefab;

		public GainGoodsBox ()
		{

		}

		public override void init (Transform transformIN)
		{
				base.init (transformIN);
				_icon = new GoodsIcon (transformIN.Find ("itemMesIcon").transform);
		}

		protected override void updateByData (object dataIn)
		{
				base.updateByData (dataIn);
				// A GainItem fills the icon together with its count. An int list goes to
				// AwardsIcon along with the icon, name and count widgets. Any other data only gets
				// the base effect.
				if (dataIn is GainItemManager.GainItem)
				{
						_icon.updateByChangeData(dataIn as GainItemManager.GainItem);
				}else if (dataIn is IList<int>) {
					IList<int> list = dataIn as IList<int>;
					AwardsIcon.updateIconAll(list,_icon._itemIcon,_icon._itemName,_icon.itemNum);
				}
		}
}
