/*
 * Binds one chat entry view to a PlayerChatData. UpdateByChatData formats the line with
 * chatFormat. With a chatTable, it splits the line into label and face-sprite children and wraps
 * overflow into a second table. Without one, it writes the text into heroName and sizes the
 * background to match. UpdateBySmallData writes a one-line preview with face codes replaced by a
 * placeholder. Clicks on the "Click" child reach onClick with this record.
 */
using System;
using UnityEngine;

public class ChatRecord
{
	public delegate void Click(ChatRecord icon);

	public Click onClick;

	public Transform transform;

	private UILabel chatContent;

	private UILabel baseType;

	private UILabel heroName;

	private UILabel heroLv;

	private UISprite heroIcon;

	private UIEventListener heroClick;

	private UISprite heroClickBG;

	public UISprite splitBg;

	private UITable _facePos;

	private UITable _facePos2;

	private Transform _faceLabel;

	private Transform _faceSprite;

	public PlayerChatData _data;

	/// <summary>
	/// Count of children created since the last UpdateByChatData; used to name them.
	/// </summary>
	private int _calcIndex;

	/// <summary>
	/// Row being filled: 1 targets _facePos, anything above 1 targets _facePos2.
	/// </summary>
	private int _height = 1;

	public ChatRecord(Transform tf)
	{
		transform = tf;
		chatContent = TransformUtil.tryGetCompoent<UILabel>(tf, "chatContent");
		baseType = TransformUtil.tryGetCompoent<UILabel>(tf, "baseType");
		heroName = TransformUtil.tryGetCompoent<UILabel>(tf, "heroName");
		heroLv = TransformUtil.tryGetCompoent<UILabel>(tf, "heroLv");
		heroIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "heroIcon");
		_facePos = TransformUtil.tryGetCompoent<UITable>(tf, "chatTable");
		_facePos2 = TransformUtil.tryGetCompoent<UITable>(tf, "chatTable2");
		// The second table and the label and sprite templates start hidden, so only their clones
		// appear.
		if (_facePos2)
		{
			_facePos2.gameObject.SetActive(value: false);
		}
		_faceLabel = tf.Find("chatLabel");
		if (_faceLabel != null)
		{
			_faceLabel.gameObject.SetActive(value: false);
		}
		_faceSprite = tf.Find("chatSprite");
		if (_faceSprite != null)
		{
			_faceSprite.gameObject.SetActive(value: false);
		}
		heroClick = TransformUtil.tryGetCompoent<UIEventListener>(tf, "Click");
		heroClickBG = TransformUtil.tryGetCompoent<UISprite>(tf, "Click");
		splitBg = TransformUtil.tryGetCompoent<UISprite>(tf, "splitBg");
		if ((bool)heroClick)
		{
			heroClick.onClick = clickHandler;
		}
	}

	public void clickHandler(GameObject obj)
	{
		if (onClick != null)
		{
			onClick(this);
		}
	}

	public void UpdatePlayerData(PlayerChatData data)
	{
		_data = data;
		if ((bool)heroName)
		{
			heroName.text = data.Name;
		}
		if ((bool)heroLv)
		{
			heroLv.text = string.Empty + data.Lv;
		}
		if ((bool)heroIcon)
		{
			IconMananger.instance.updatePlayerFaceIcon(heroIcon, data.Face);
		}
	}

	public void UpdateByChatData(PlayerChatData chatData, bool isSecret)
	{
		_data = chatData;
		_calcIndex = 0;
		_height = 1;
		int num = 780;
		string text = chatData.Name;
		// When the local player sent a secret message, the name column shows the target instead of
		// the sender.
		if (isSecret && chatData.Uid == GameData.instance.myPlayer.id)
		{
			text = $"[ffffff]对[-]{chatData.TargetName}[ffffff]说";
		}
		if ((bool)_facePos)
		{
			string text2 = null;
			bool flag = false;
			string text3 = chatFormat(chatData.Type, text, 0, chatData.baseType, chatData.Content);
			if ((bool)chatContent)
			{
				chatContent.text = text3;
				flag = chatContent.width > num;
			}
			string text4 = null;
			if (flag)
			{
				// Trims two characters at a time until the label fits within 780. text2 keeps the
				// cut part, taken from the untrimmed formatted text, and becomes the second row.
				while (chatContent.width > num)
				{
					chatContent.text = chatContent.text.Substring(0, chatContent.text.Length - 2);
				}
				text2 = text3.Substring(chatContent.text.Length);
				text4 = chatContent.text;
			}
			else
			{
				text4 = text3;
			}
			checkRecord(chatData.Content, text4);
			if (!string.IsNullOrEmpty(text2))
			{
				_height++;
				checkRecord(chatData.Content, text2);
			}
			_facePos.repositionNow = true;
		}
		else if ((bool)heroName)
		{
			heroName.text = chatFormat(chatData.Type, text, 0, chatData.baseType, chatData.Content);
			if ((bool)splitBg)
			{
				// The background is 10 units taller than the label, and the click area follows it.
				splitBg.height = heroName.height + 10;
				if ((bool)heroClickBG)
				{
					heroClickBG.height = splitBg.height;
				}
			}
		}
	}

	public void UpdateBySmallData(PlayerChatData chatData, bool isSecret)
	{
		_data = chatData;
		string text = chatData.Name;
		if (isSecret && chatData.Uid == GameData.instance.myPlayer.id)
		{
			text = $"[ffffff]对[-]{chatData.TargetName}[ffffff]说";
		}
		if ((bool)heroName)
		{
			string input = chatFormat(chatData.Type, text, 0, chatData.baseType, chatData.Content);
			// Matches the face codes {10} through {21}.
			string pattern = "\\{[1]\\d\\}|\\{[2][0-1]\\}";
			heroName.text = System.Text.RegularExpressions.Regex.Replace(input, pattern, "[表情]");
		}
	}

	/// <summary>
	/// Splits endString around the face codes found in content, in match order. For example,
	/// "hi{12}yo" gives a label "hi", then a sprite named by faceDic["{12}"] (or a label "{12}"
	/// when that key is absent), then a label "yo". A code missing from endString, such as one cut
	/// off by wrapping, is skipped.
	/// </summary>
	private void checkRecord(string content, string endString)
	{
		int num = 0;
		int num2 = 0;
		string arg = null;
		string text = null;
		string pattern = "\\{[1]\\d\\}|\\{[2][0-1]\\}";
		System.Text.RegularExpressions.MatchCollection matchCollection = System.Text.RegularExpressions.Regex.Matches(content, pattern);
		for (int i = 0; i < matchCollection.Count; i++)
		{
			text = matchCollection[i].Value;
			num = endString.IndexOf(text);
			num2 = num + text.Length;
			if (num <= -1)
			{
				continue;
			}
			arg = endString.Substring(0, num);
			if (!string.IsNullOrEmpty(arg))
			{
				createFaceRecord(arg, isText: true);
			}
			if (!string.IsNullOrEmpty(text))
			{
				if (ChatControl.faceDic.ContainsKey(text))
				{
					createFaceRecord(ChatControl.faceDic[text], isText: false);
				}
				else
				{
					createFaceRecord(text, isText: true);
				}
			}
			endString = endString.Substring(num2);
		}
		if (!string.IsNullOrEmpty(endString))
		{
			createFaceRecord(endString, isText: true);
		}
	}

	/// <summary>
	/// Clones a template into the current row's table. The zero-padded name, such as 0001, makes
	/// name order match creation order.
	/// </summary>
	private void createFaceRecord(string labelText, bool isText)
	{
		GameObject gameObject = null;
		if (_height > 1)
		{
			_facePos2.gameObject.SetActive(value: true);
			gameObject = _facePos2.gameObject;
		}
		else
		{
			gameObject = _facePos.gameObject;
		}
		GameObject gameObject2 = null;
		if (isText)
		{
			gameObject2 = NGUITools.AddChild(gameObject, _faceLabel.gameObject);
			gameObject2.GetComponent<UILabel>().text = labelText;
		}
		else
		{
			gameObject2 = NGUITools.AddChild(gameObject, _faceSprite.gameObject);
			gameObject2.GetComponent<UISprite>().spriteName = labelText;
		}
		gameObject2.SetActive(value: true);
		gameObject2.name = $"{++_calcIndex:D4}";
	}

	/// <summary>
	/// Builds an NGUI-colored line: a channel tag for types 0, 1, 2 and 10, then the name and the
	/// white content. For type 9 the tag already holds the content, so nothing more is appended;
	/// unknown types get no tag. Type 0 with name "A" and content "x" yields its tag, then
	/// "[87CEFA]A：[-][ffffff]x".
	/// </summary>
	public static string chatFormat(int type, string name, int vip, int baseType, string content)
	{
		string text = null;
		string arg = null;
		switch (type)
		{
		case 0:
			arg = "[B3EE3A][世界] [-]";
			break;
		case 1:
			arg = "[AB82FF][公会] [-]";
			break;
		case 2:
			arg = "[7B68EE][私聊] [-]";
			break;
		case 9:
			arg = "[CD0000][系统] [-][ffffff]" + content + "[-]";
			break;
		case 10:
			arg = "[faea3c][组队邀请] [-]";
			break;
		}
		text += arg;
		if (type != 9)
		{
			if (!string.IsNullOrEmpty(name))
			{
				text = text + "[87CEFA]" + name + "：[-]";
			}
			if (!string.IsNullOrEmpty(content))
			{
				text = text + "[ffffff]" + content;
			}
		}
		return text;
	}

	/// <summary>
	/// Maps 1, 2 and 3 to display titles; any other value returns the same title as 1.
	/// </summary>
	public static string getBaseType(int type)
	{
		switch (type)
		{
		case 1:
			return "普通玩家";
		case 2:
			return "新手引导员";
		case 3:
			return "系统管理员";
		default:
			return "普通玩家";
		}
	}
}
