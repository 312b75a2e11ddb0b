/*
 * Wraps one entrance page's transform, caching its label, icon and background sprites, and keeps
 * the page's enter level so canEnter can compare it with the player's level.
 */
using UnityEngine;

public class ActivityDugenonEntranceItem{

	public UILabel nameText;
	public UISprite icon;
	UISprite _bg1;
	UISprite _bg2;
	int _enterLevel;
	public Transform transform;
	public ActivityDugenonEntranceItem(Transform tf)
	{
		transform = tf;
		nameText = tf.Find ("Sprite/Label").GetComponent<UILabel> ();
		icon = tf.Find ("icon").GetComponent<UISprite> ();
		_bg1 = tf.Find("Sprite").GetComponent<UISprite>();
		// The inner sprite is optional, so _bg2 stays null on prefabs without it.
		Transform obj = tf.Find ("Sprite/Sprite");
		if (obj != null) {
		_bg2 = tf.Find("Sprite/Sprite").GetComponent<UISprite>();
	}
	}


	public void updateByNameAndEnterLevel(string difficultyName,int enterLevel)
	{
		nameText.text = difficultyName;
		_enterLevel = enterLevel;

	}
	public void updateIcon(int lv)
	{
	}
	public bool canEnter()
	{
		return GameData.instance.myPlayer.playerLevel >= _enterLevel;
	}
	public void setHighlight(bool isHighLight)
	{
	}
}
