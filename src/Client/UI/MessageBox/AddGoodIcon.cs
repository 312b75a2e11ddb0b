/*
 * GoodsIcon that shows an "add" sprite while empty and keeps isNull in step with the config.
 */
using UnityEngine;



    public class AddGoodIcon:GoodsIcon
    {
        private UISprite _addIcon;
        private Transform _transform;
        public AddGoodIcon(Transform tf):base(tf)
        {
            _transform = tf;
            _addIcon = tf.Find("addIcon").GetComponent<UISprite>();
        }

        public void clear()
        {
            base.clear();
            this.refreshIcon();
        }

        public void updateByConfig(GoodsConfig itemConfig)
        {
            base.updateByConfig(itemConfig);
            this.refreshIcon();
        }

        public void refreshIcon()
        {
            // The add sprite shows only when there is no config, and isNull follows the same test.
            NGUITools.SetActive(_addIcon.gameObject, itemConfig== null);
            isNull = itemConfig == null;
        }
    }
