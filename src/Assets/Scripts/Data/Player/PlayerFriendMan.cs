/*
 * Keeps three separate PlayerFriend lists: confirmed friends, incoming applications and search
 * results. Each list is filled by its add method and emptied by its clear method, and the list
 * getters return the result of CollectionUtil.cloneList rather than the field itself. No add
 * method checks for an existing id, so repeated adds leave duplicate entries. The friend cap is
 * derived on each read from the local player's level in GameData.
 */
using System.Collections.Generic;

public class PlayerFriendMan
{
    private List<PlayerFriend> _friends;
    private List<PlayerFriend> _applys;
    private List<PlayerFriend> _findFriends;

    /// <summary>
    /// Holds -1 until a caller sets CurSelectFightFriend; nothing else in this class changes it.
    /// </summary>
    private int curSelectFightFriend = -1;

    public PlayerFriendMan()
    {
        _friends = new List<PlayerFriend>();
        _applys = new List<PlayerFriend>();
        _findFriends = new List<PlayerFriend>();
    }

    /// <summary>
    /// Read live from the player's level, so the cap rises as the player levels up. For example,
    /// level 9 gives 15, level 10 to 29 gives 20, level 35 gives 25, and level 50 or above gives
    /// 30.
    /// </summary>
    public int maxFriendNum
    {
        get
        {
            int lv = GameData.instance.myPlayer.playerLevel;
            if (lv >= 50)
            {
                return 30;
            }
            else if (lv >= 30)
            {
                return 25;
            }
            else if (lv >= 10)
            {
                return 20;
            }
            else
            {
                return 15;
            }
        }
    }

    public static int Max_Heart_Rvc = 100;

    /// <summary>
    /// Appends without checking ids; if an id is added twice, getFriendByID returns the earlier
    /// entry.
    /// </summary>
    public void addFriendData(int pID, string pName, bool pIsLine, int pFightPower, int pLv, int pVip, PlayerFriend.FriendType pType, uint pLastLogin, HeroData pFirstHero)
    {
        PlayerFriend data = new PlayerFriend(pID, pName, pIsLine, pFightPower, pLv, pVip, pType, pLastLogin, pFirstHero);

        _friends.Add(data);
    }

    public void addFriendData(int pID, string pName,int face, bool pIsLine, int pFightPower, int pLv, int pVip, uint pLastLogin)
    {
        PlayerFriend data = new PlayerFriend(pID, pName, face,pIsLine, pFightPower, pLv,pVip, pLastLogin);
        _friends.Add(data);
    }

    /// <summary>
    /// Removes only the first entry with this id and stops there; an unknown id leaves the list
    /// unchanged.
    /// </summary>
    public void removeFriend(int id)
    {
        for (int i = 0; i < _friends.Count; i++)
        {
            if (_friends[i].id == id)
            {
                _friends.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Linear scan that returns the first match, or null if none matches.
    /// </summary>
    public PlayerFriend getFriendByID(int id)
    {
        foreach (PlayerFriend data in _friends)
        {
            if (data.id == id)
            {
                return data;
            }
        }

        return null;
    }

    public List<PlayerFriend> getfriends()
    {
        return CollectionUtil.cloneList<PlayerFriend>(_friends);
    }

    public int getFriendCount()
    {
        return _friends.Count;
    }

    public void clearFirends()
    {
        _friends.Clear();
    }

    /// <summary>
    /// Applications use the short PlayerFriend constructor, so their friendType stays 0 and
    /// firstHero stays null.
    /// </summary>
    public void addApply(int pID, string pName,int face, bool pIsLine, int pFightPower, int pLv, int pVip, uint pLastLogin)
    {
        PlayerFriend data = new PlayerFriend(pID, pName, face,pIsLine, pFightPower, pLv,pVip, pLastLogin);
        _applys.Add(data);
    }

    public void removeApply(int id)
    {
        for (int i = 0; i < _applys.Count; i++)
        {
            if (_applys[i].id == id)
            {
                _applys.RemoveAt(i);
                break;
            }
        }
    }

    public void clearApply()
    {
        _applys.Clear();
    }

    public List<PlayerFriend> getApplys()
    {
        return CollectionUtil.cloneList<PlayerFriend>(_applys);
    }

    public int getApplysCount()
    {
        return _applys.Count;
    }

    public int CurSelectFightFriend
    {
        get { return curSelectFightFriend; }
        set { curSelectFightFriend = value; }
    }

    /// <summary>
    /// Search results are kept apart from friends and applications and are replaced only through
    /// clearFind followed by new adds.
    /// </summary>
    public void addFindFriendData(int pID, string pName, int face, bool pIsLine, int pFightPower, int pLv, int pVip, uint pLastLogin)
    {
        PlayerFriend data = new PlayerFriend(pID, pName, face, pIsLine, pFightPower, pLv, pVip, pLastLogin);
        _findFriends.Add(data);
    }

    public List<PlayerFriend> getFinds()
    {
        return CollectionUtil.cloneList<PlayerFriend>(_findFriends);
    }

    public void clearFind()
    {
        _findFriends.Clear();
    }
}
