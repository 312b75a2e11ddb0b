/*
 * Drives one level button on the dungeon map. The constructor caches the named child widgets and
 * hooks the button's click. Either updateByData overload (normal server data or elite info) sets
 * config, isOpen and the current and new flags, then configComponents applies the player-level
 * lock, stars, point sprite, icons and button state. Clicks show a level tip when the level is
 * locked, and otherwise reach onClick only when the level is open or current.
 */
using UnityEngine;

public class MapBtn
{
    public delegate void MapBtnClick(MapBtn btn);
    /// <summary>
    /// 被点击时候的回调
    /// </summary>
    public MapBtnClick onClick;
    public Transform transform;
    UIButton _btn;
    UISprite _flag;
    UISprite _point;
    UISprite _selected;
    UISprite _box;
    UILabel _name;
    UISprite _inIcon;
    UISprite _lockIcon;
    UILabel _nameText;
    StartNumShow _star;

    public DungeonLevelConfig config;
    /// <summary>
    /// Set to true when server data exists for this level.
    /// </summary>
    public bool isOpen;//是否已经开启游戏过了
    bool _isCurrent;
    /// <summary>
    /// Both updateByData overloads set this equal to _isCurrent.
    /// </summary>
    bool _isNew; //是否是最新的一个 最终boss的boss副本 
    bool _isLocked;

    public MapBtn(Transform tf)
    {
        transform = tf;

        //缓存各种插件
        _btn = tf.GetComponent<UIButton>();
        _flag = TransformUtil.tryGetCompoent<UISprite>(tf, "flag");
        _point = TransformUtil.tryGetCompoent<UISprite>(tf, "point");
        _selected = TransformUtil.tryGetCompoent<UISprite>(tf, "selected");
        _inIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "inIcon");
        _box = TransformUtil.tryGetCompoent<UISprite>(tf, "box");
        _name = TransformUtil.tryGetCompoent<UILabel>(tf, "name");
        _star = TransformUtil.tryGetCompoent<StartNumShow>(tf, "star");
        _lockIcon = TransformUtil.tryGetCompoent<UISprite>(tf, "lockIcon");

        EventDelegate.Add(_btn.onClick, new EventDelegate(clickHandler));
    }
    public bool isCurrent
    {
        get { return _isCurrent; }
        // Setting this also hides the selected marker.
        set
        {
            _isCurrent = value;
            if (_flag) {
                _flag.gameObject.SetActive(_isCurrent);
            }
            _selected.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置此 btn 的数据
    /// 通过一个data,一个dungeondata 来确定此的状态
    /// </summary>
    public void updateByData(DungeonLevelConfig data, DungeonData dData)
    {
        hideSome();
        config = data;
        if (dData != null)
        {
            isOpen = true;
        }
        else
        {
            isOpen = false;
        }
        //第一个副本为正常可以进入的, 或者 之前的副本的 服务器数据存在.
        if ((config.preDungeon == 0 || GameData.instance.myPlayer.getDungeonServerDataByID(config.preDungeon) != null) && dData == null)
        {
            _isCurrent = true;
            _isNew = true;
        }
        else
        {
            _isCurrent = false;
            _isNew = false;
        }

        configComponents();
    }

    /// <summary>
    /// 设置此 btn 的数据
    /// 通过一个data,一个eliteInfo 来确定此的状态
    /// </summary>
    public void updateByData(DungeonLevelConfig data, EliteDungeonServerInfo eliteInfo)
    {
        config = data;
        hideSome();
        if (eliteInfo != null)
        {
            isOpen = true;
        }
        else
        {
            isOpen = false;
        }
        //第一个副本为正常可以进入的, 或者 之前的副本的 服务器数据存在.
        if ((config.preDungeon == 0 || GameData.instance.myPlayer.getEliteDungeonInfoByID(config.preDungeon) != null) && eliteInfo == null)
        {
            _isCurrent = true;
            _isNew = true;
        }
        else
        {
            _isCurrent = false;
            _isNew = false;
        }

        configComponents();
    }

    void configComponents()
    {
        // For example, enterLevel 20 with player level 15 locks the level.
        _isLocked = config.enterLevel > GameData.instance.myPlayer.playerLevel;
        if (_name)
        {
            _name.text = config.dName;
        }
        if (_star)
        {
            // The star count comes from the scene's mode, not from which overload was called.
            if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Normal)
            {
                _star.showCount = GameData.instance.myPlayer.getDungeonMaxStar(config.id);
            }
            else
            {
                EliteDungeonServerInfo info = GameData.instance.myPlayer.getEliteDungeonInfoByID(config.id);
                _star.showCount = info == null ? 0 : info.score;
            }
        }
        if (_flag)
        {
            _flag.gameObject.SetActive(_isCurrent);
        }
        if (_point)
        {

            // Cutting the name back to its first 12 characters lets repeated calls swap the suffix
            // without stacking suffixes. Substring throws if the name is shorter than 12
            // characters.
            string prex = _point.spriteName.Substring(0, 12);
            if (isOpen || _isCurrent)
            {
                // Open or current levels get the elite suffix in elite mode and the plain base
                // name otherwise. Other levels get the grey suffix.
                _point.spriteName = DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite ? prex + "_jy" : prex;
            }
            else
            {
                _point.spriteName = _point.spriteName.Substring(0, 12) + "_grey";
            }
        }
        if (_star)
        {
            _star.gameObject.SetActive(isOpen);
        }
        if (_selected)
        {
            _selected.gameObject.SetActive(false);
        }
        if (_box)
        {
            _box.gameObject.SetActive(isOpen);
        }
        //进入过图标
        if (_inIcon)
        {
            _inIcon.gameObject.SetActive(isOpen);
        }



        //锁
        _lockIcon.gameObject.SetActive(_isLocked);

        // The button is disabled when the level is neither current nor open, and whenever the
        // level is locked.
        if ((!_isCurrent && !isOpen) || _isLocked)
        {
            _btn.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            _btn.SetState(UIButtonColor.State.Normal, true);
        }

    }

    /// <summary>
    /// 隐藏一些在没有初始化下界面内的数据
    /// </summary>
    public void hideSome()
    {
        // updateByData sets isOpen again right after this call.
        isOpen = false;
        if (_flag)
        {
            _flag.gameObject.SetActive(false);
        }
        if (_selected)
        {
            _selected.gameObject.SetActive(false);
        }
        if (_box)
        {
            _box.gameObject.SetActive(false);
        }
        if (_inIcon)
        {
            _inIcon.gameObject.SetActive(false);
        }
    }

    void clickHandler()
    {
         
        // The lock is checked first, so a locked level shows the unlock-level tip even when it is
        // open.
        if (_isLocked)
        {
            ToolTipManager.instance.showNormalMes("等级达到" + config.enterLevel + "级解锁");
            return;
        }
        // Because _isNew mirrors _isCurrent, this only stops levels that are neither open nor
        // current.
        if (!isOpen && !_isCurrent && !_isNew)
        {
            return;
        }
        if (onClick != null)
        {
            onClick(this);
        }
    }
}
