/*
 * Binds one guild-related UI block, such as the info panel, a member row, an applicant row or the
 * operation page, to guild or player data. The constructor looks up optional children by name, and
 * each update writes only the widgets that exist. It keeps the last GuildData, its level config
 * and the GuildPlayerData for callers to read. Row clicks go to the myClick delegate, and the
 * row's own ok and delete buttons send requests for its player.
 */
using UnityEngine;


public class UnionIcon
{
    UILabel _unionId;
    UILabel _unionLv;
    UILabel _unionCount;
    UILabel _unionName;
    UILabel _unionChairman;
    UILabel _unionResource;
    UILabel _unionNotice;

	UISprite _PlayerIcon;
	UILabel _PlayerLv ;
    UILabel _PlayerName ;
    UILabel _PlayerPayOut ;
    UILabel _PlayerPower ;
    UILabel _unionType;
    UIButton _okBtn;
    UIButton _delBtn;

    public Transform tform;
    Transform _bg;

    UIEventListener OnClick;
    
    public GuildData guildData;

	public UnionConfig guildConfig;

    public GuildPlayerData playerData;

    public delegate void UnionClick(UnionIcon icon);
	public UnionClick myClick;

	/// <summary>
	/// Any child missing from this block leaves its field empty, and later updates skip that field.
	/// </summary>
	public UnionIcon(Transform tform){
		this.tform = tform;
        _unionId = TransformUtil.tryGetCompoent<UILabel>(tform, "unionId");
		_unionLv = TransformUtil.tryGetCompoent<UILabel> (tform, "unionLv");
		_unionName = TransformUtil.tryGetCompoent<UILabel> (tform, "unionName");
		_unionCount = TransformUtil.tryGetCompoent<UILabel> (tform, "unionCount");
		_unionChairman = TransformUtil.tryGetCompoent<UILabel> (tform, "unionChairman");
		_unionResource = TransformUtil.tryGetCompoent<UILabel> (tform, "unionResource");
		_unionNotice = TransformUtil.tryGetCompoent<UILabel> (tform, "unionNotice");

		_PlayerIcon = TransformUtil.tryGetCompoent<UISprite>(tform, "PlayerIcon");
		_PlayerLv = TransformUtil.tryGetCompoent<UILabel>(tform, "PlayerLv");
		_PlayerName = TransformUtil.tryGetCompoent<UILabel>(tform, "PlayerName");
		_PlayerPayOut = TransformUtil.tryGetCompoent<UILabel>(tform, "PlayerPayOut");
		_PlayerPower = TransformUtil.tryGetCompoent<UILabel>(tform, "PlayerPower");

        _unionType = TransformUtil.tryGetCompoent<UILabel>(tform, "unionType");
        _okBtn = TransformUtil.tryGetCompoent<UIButton>(tform, "okBtn");
        _delBtn = TransformUtil.tryGetCompoent<UIButton>(tform, "delBtn");

        if (_okBtn)
        {
            EventDelegate.Add(_okBtn.onClick, btnHandler);
        }
        if (_delBtn)
        {
            EventDelegate.Add(_delBtn.onClick, btnHandler);
        }
        _bg = tform.Find("unionBg");
        
        // The block reports clicks only if its transform has a UIEventListener.
        OnClick = tform.GetComponent<UIEventListener>();
        if (OnClick != null)
        {
            OnClick.onClick = selectItem;
        }
	}


    /// <summary>
    /// Returns 0 until UpdateByData has stored guild data.
    /// </summary>
    public int chairmanId
    {
        get {
            if (guildData != null)
	        {
                return guildData.LeaderId;
	        }
            return 0;
        }
        
    }

    public string unionId
    {
        get { return _unionId.text; }
    }

    public string chairmanName
    {
        get { return _unionChairman.text; }
    }


	/// <summary>
	/// Finds the config for the guild level and stores both, then renders it. For example, Num 12
	/// with limit 20 shows "12/20".
	/// </summary>
	public void UpdateByData(GuildData data){
        if (data == null)
        {
            return;
        }

		guildConfig = GameData.instance.configData.getUnionConfigByLv (data.Lv);
        if (guildConfig == null)
        {
            SimpleDebug.Log("union config is null lv:" + data.Lv, SimpleDebug.LogType.Default);
        }
        guildData = data;
        if (_unionId)
        {
            _unionId.text = data.Id + "";
        }
		if (_unionName) 
		{
			_unionName.text = data.Name;
		}
		if (_unionLv) 
		{
			_unionLv.text = "" + data.Lv;
		}
		if (_unionCount) {
			_unionCount.text = "" + data.Num + "/" + guildConfig.limit;
		}
		if (_unionChairman) {
			_unionChairman.text = data.Leader;
		}
		if (_unionResource) {
			_unionResource.text = data.Resource + "/" + guildConfig.resource;
		}
		if (_unionNotice) {
			_unionNotice.text = data.Notice;
		}
	}


	/// <summary>
	/// Stores the data first, so playerData is set even when the block has no labels.
	/// </summary>
	public void UpdateByPlayerData(GuildPlayerData data)
	{
        if (data == null)
        {
            return;
        }
        playerData = data;
        if (_PlayerIcon)
        {
            IconMananger.instance.updatePlayerFaceIcon(_PlayerIcon, data.FaceId);
        }
		if (_PlayerLv) {
            _PlayerLv.text = string.Empty + data.Lv;
		}

		if (_PlayerName) {
			_PlayerName.text = data.Name;
		}

		if (_PlayerPower) {
			_PlayerPower.text = string.Empty + data.Power;
		}

		if (_PlayerPayOut) {
            _PlayerPayOut.text = data.PayOut + "";
		}

        if (_unionType)
        {
            _unionType.text = getTypeStrByType(data.Type, data.Online);
        }
	}

    /// <summary>
    /// Online value 1 shows as online, and any other value as offline. Type 5 is labelled leader
    /// and type 4 vice-leader, each with its own colour, and any other type is labelled member. The
    /// brackets are NGUI colour tags.
    /// </summary>
    string getTypeStrByType(int type, int online) 
    {
        string str = null;
        if (online == 1)
        {
            str = "在线";
        }else{
            str = "离线";
        }
        if (type == 5)
        {
            return "[ff6600]会长[-][5aff00](" + str + ")[-]";
        }
        else if (type == 4)
        {
            return "[faea3c]副会长[-][5aff00](" + str + ")[-]";
        }
        return "成员[5aff00](" + str + ")[-]";
    }

    /// <summary>
    /// okBtn sends 1452 and delBtn sends 1456, each with this row's player ServerId.
    /// </summary>
    void btnHandler() 
    {
        if (_okBtn == UIButton.current)
        {
            NetManager.instance.sendProtoParams(1452, playerData.ServerId);
        }
        else if (_delBtn == UIButton.current)
        {
            NetManager.instance.sendProtoParams(1456, playerData.ServerId);
        }
    }

    void selectItem(GameObject obj) 
    {
        if (myClick != null)
        {
            myClick(this);
        }
    }

    public void setBgActive(bool state) 
    {
        if (_bg != null)
        {
            _bg.gameObject.SetActive(state);
        }
    }
}
