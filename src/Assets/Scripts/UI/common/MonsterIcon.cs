/*
 * Fills a monster card's optional icon, name, level, description and boss marker from a
 * MonsterConfig. Each widget is found by child name and skipped when absent.
 */
using UnityEngine;

public class MonsterIcon    //图标类
{
		private UISprite _icon;
		private UILabel _name;
		private UILabel _lv;
		private UILabel _des;
		private GameObject _isBoss;
		private MonsterConfig _data;
		private Transform _transform;

		public MonsterIcon (Transform tf)
		{
				_transform = tf;
				_icon = TransformUtil.tryGetCompoent<UISprite> (tf, "icon");
				_name = TransformUtil.tryGetCompoent<UILabel> (tf, "name");
				_lv = TransformUtil.tryGetCompoent<UILabel> (tf, "lv");
				_des = TransformUtil.tryGetCompoent<UILabel> (tf, "des");
				_isBoss = TransformUtil.tryGetCompoent (tf, "isBoss");
		}

		public void updateByConfig (MonsterConfig data)
		{
				// The data is stored even when it is null, but then nothing on screen changes. The
				// boss marker shows only for type 2.
				_data = data;
				if (data == null) {
						return;
				}
				if (_icon) {
						IconMananger.instance.updateMonster (_icon, data);
				}
				if (_name) {
						_name.text = data.name;
				}
				if (_lv) {
						_lv.text = data.lv.ToString ();
				}
				if (_des) {
						_des.text = data.desc;
				}
				if (_isBoss) {
						NGUITools.SetActive (_isBoss.gameObject, data.type == 2);
				}
		}
}
