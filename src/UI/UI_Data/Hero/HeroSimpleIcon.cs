/*
 * Wraps a hero icon transform, caching its sprite and initialising the star display under
 * starCount.
 */
using UnityEngine;

public class HeroSimpleIcon {

  private Transform _transfrom;
  private UISprite _icon;
  private StartNumShow _starShow;

  public HeroSimpleIcon(Transform tf) {
    _transfrom = tf;
    _icon = tf.GetComponent<UISprite>();
    _starShow = tf.Find("starCount").GetComponent<StartNumShow>();
    _starShow.init();

  }

}
