/*
 * Describes one other player as this client sees them: id, name, avatar face, online flag, level,
 * power, VIP level, last login, and an optional first hero. It also holds heart, apply and
 * cooldown timestamps that callers set after construction. The two constructors fill different
 * subsets of these fields, and the getter-only fields can't be changed later. isInCD compares the
 * stored cooldown end against the local clock.
 */
using System;

public class PlayerFriend
{
    private int _id;
    private string _name;
    private int _face;
    private bool _isLine;
    private int _lv;
    private int _power;
    private FriendType _friendType;
    private System.DateTime _lastLogin;

    /// <summary>
    /// These timestamps and hasReceive are set only through their properties. Until set, each
    /// DateTime stays DateTime.MinValue.
    /// </summary>
    private DateTime _lastSendHeartToMe;
    private DateTime _lastReceiveFromMe;
    private bool _hasReceive;
    private DateTime _lastApply;
    private DateTime _cdTime;
    private int _vipLv;//玩家vip
    private HeroData _firstHero;//玩家阵上第一个英雄

    /// <summary>
    /// Full form with friend type and first hero; face is not passed, so it stays 0.
    /// </summary>
    public PlayerFriend(int pID, string pName, bool pIsLine, int pFightPower, int pLv, int pvipLv, FriendType pType, uint pLastLogin,HeroData pFirstHero)
    {
        _id = pID;
        _name = pName;
        _isLine = pIsLine;
        _power = pFightPower;
        _lv = pLv;
        _friendType = pType;
        // The uint login value goes through DateUtil.ConvertIntDateTime before it is stored.
        _lastLogin = DateUtil.ConvertIntDateTime(pLastLogin);
        _firstHero = pFirstHero;
        _vipLv = pvipLv;
    }

    /// <summary>
    /// Short form with no type or hero: friendType stays at 0, which matches none of the enum's
    /// members, and firstHero stays null.
    /// </summary>
    public PlayerFriend(int pID, string pName, int face,bool pIsLine, int pFightPower, int pLv,int pvipLv, uint pLastLogin)
    {
        _id = pID;
        _name = pName;
        _face = face;
        _power = pFightPower;
        _isLine = pIsLine;
        _lv = pLv;
        _lastLogin = DateUtil.ConvertIntDateTime(pLastLogin);
        _vipLv = pvipLv;
    }

    public int id
    {
        get { return _id; }
    }

    public string name
    {
        get { return _name; }
        set
        {
            _name = value;
        }
    }

    public int face
    {
        get { return _face; }
    }

    public bool isLine
    {
        get { return _isLine; }
        set
        {
            _isLine = value;
        }
    }

    public int lv
    {
        get { return _lv; }
        set
        {
            _lv = value;
        }
    }

    public int power
    {
        get { return _power; }
        set
        {
            _power = value;
        }
    }

    public FriendType friendType
    {
        get { return _friendType; }
    }

    public DateTime lastLogin
    {
        get { return _lastLogin; }
    }

    public DateTime lastApplyTime
    {
        get { return _lastApply; }
        set { _lastApply = value; }
    }

    public DateTime lastSendHeartToMe
    {
        get { return _lastSendHeartToMe; }
        set { _lastSendHeartToMe = value; }
    }

    public DateTime lastReceiveFromMe
    {
        get { return _lastReceiveFromMe; }
        set { _lastReceiveFromMe = value; }
    }

    public bool hasReceive
    {
        get { return _hasReceive; }
        set { _hasReceive = value; }
    }

    public DateTime cdTime
    {
        get { return _cdTime; }
        set { _cdTime = value; }
    }

    public int vipLv
    {
        get { return _vipLv; }
        set { _vipLv = value; }
    }

    public HeroData firstHero
    {
        get { return _firstHero; }
    }

    /// <summary>
    /// Uses DateTime.Now, the device clock, not server time. If cdTime was never set it is
    /// DateTime.MinValue, so this returns false.
    /// </summary>
    public bool isInCD()
    {
        return _cdTime > DateTime.Now;
    }

    /// <summary>
    /// Values start at 1, so a PlayerFriend built without a type holds 0 and compares equal to none
    /// of them.
    /// </summary>
    public enum FriendType
    {
        Friend = 1,
        Spy = 2,
        Unknow = 3
    }
}
