/*
 * Dialog window that steps through the lines of a scripted conversation, one per click on the area
 * widget. updateByModle takes a string[][] whose rows hold a speaker id, name and text, plus an
 * optional sound suffix at index 4. It resets the cursor and shows the first row. showNext
 * advances _curIdx, and after the last row it closes the window and dispatches dialog_finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogUI : WindowBase
{
	private TextShowTween _mes;
	private UILabel _pName;
	private UISprite _icon;
	private UIEventListener _area;
	
	private int _curIdx;
	public static List<string[]> _chatBeforDungeon = new List<string[]>();
	private string[][] _datas;
	private int _lastIcon;
	
	private float _soundEnd = 0;
	
	public DialogUI()
	{  
	}

	/// <summary>
	/// 组件初始化
	/// </summary>
	public override void initComponent()
	{
		base.initComponent();
		
		_area = _transform.Find ("area").GetComponent<UIEventListener> ();
		_icon = _transform.Find ("con/icon").GetComponent<UISprite> ();
		_mes = _transform.Find ("con/mes").GetComponent<TextShowTween> ();
		_pName = _transform.Find ("con/pName").GetComponent<UILabel> ();
		_area.onClick = clickHandler;
		_area.gameObject.SetActive (true);
	}
	
	public override void updateByModle (object initData)
	{
		base.updateByModle (initData);
		_datas = initData as string[][];
		if(_datas == null) return;
		// -1 makes the first showNext land on row 0. Null data returns early and leaves the
		// previous state in place.
		_curIdx = -1;
		_lastIcon = 0;
		showNext ();
	}
	
	private void showNext ()
	{
		_curIdx ++;
		if (_curIdx >= _datas.Length) {
			closeWin();
			MvcEventDispatcher.instance.dispatch (new EventBase("dialog_finish"));
		} else {
			var data = _datas [_curIdx];
			// Speaker "0" means the player, so the portrait comes from the player's role config
			// id.
			if (data [0] == "0") {
				_icon.spriteName = "npc_" + GameData.instance.myPlayer.role.roleConfig.id.ToString ();
			} else {
				_icon.spriteName = "npc_" + data [0];
			}
			
			// The portrait tweens replay only when the speaker changes, so the speaker id must be
			// numeric. Because _lastIcon starts at 0, a first row with speaker 0 does not animate.
			// Speakers 5, 5, 0 animate on rows one and three.
			if (_lastIcon != Convert.ToInt32 (data [0])) {
				_icon.GetComponent<UITweener> ().ResetToBeginning ();
				_icon.GetComponent<UITweener> ().Play();
				_icon.transform.parent.GetComponent<UITweener>().ResetToBeginning();
				_icon.transform.parent.GetComponent<UITweener>().Play();
				_icon.transform.parent.localPosition = _icon.transform.parent.GetComponent<TweenPosition>().from;
				_icon.transform.localPosition = _icon.transform.GetComponent<TweenPosition>().from;
			}
			// The voice plays only when a sound suffix is present and the random check passes.
			// _soundEnd then blocks further voices for 3 seconds.
			if(data.Length >= 5 && data[4] != "0" && CollectionUtil.hitInRandom(50, 100) && Time.time >= _soundEnd){
				SoundController.instance.playUI("sound_npc" + data[4]);//播放声音
				_soundEnd = Time.time + 3;
			}
			_lastIcon = Convert.ToInt32 (data [0]);
			_pName.text = parseStr (data [1]);
			_mes.showStr (parseStr (data [2]));
		}
	}
	
	private string parseStr (string input)
	{
		//替换%name的字符为用户自身名字
		string name = GameData.instance.myPlayer.name;
		// Every "%name" in the text is replaced with the player's name.
		string str = input.Replace ("%name", name);
		return str;
	}
	
	private void clickHandler (GameObject go)
	{
		showNext ();
	}
}
