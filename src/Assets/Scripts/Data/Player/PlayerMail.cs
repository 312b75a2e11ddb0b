/*
 * Holds the player's mail list. addMail builds a PlayerMailData, appends it and returns it so the
 * caller can keep editing it. getMail scans for the first entry with a matching id and returns
 * null if none is found. getAllMail hands out the list field itself, so caller changes reach this
 * store.
 */
using System.Collections.Generic;

public class PlayerMail
{
    private List<PlayerMailData> _mails;

    public PlayerMail()
    {
        _mails = new List<PlayerMailData>();
    }

    public PlayerMailData addMail(uint pMailID, int pType, int pSenderID, string pSenderName, string pTitle, System.DateTime psendTime, string pContent, bool pIsRead, int[][] pothers, bool pIsGot)
    {
        PlayerMailData data = new PlayerMailData(pMailID, pType, pSenderID, pSenderName, pTitle, psendTime, pContent, pIsRead, pothers, pIsGot);
        _mails.Add(data);

        return data;
    }

    public void clearMail()
    {
        _mails.Clear();
    }

    public PlayerMailData getMail(uint mailID)
    {
        for (int i = 0; i < _mails.Count; i++)
        {
            if (_mails[i].mailID == mailID)
            {
                return _mails[i];
            }
        }

        return null;
    }

    public List<PlayerMailData> getAllMail()
    {
        // Returns the live list, not a copy, so adding or removing through it changes this store
        // directly.
        return _mails;
    }
}
