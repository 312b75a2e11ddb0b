/*
 * Describes one mail item. The id, type, sender, title and send time are fixed at construction.
 * The content, read flag, attachment table and attachment flag stay writable, so they can be
 * updated after the player reads or claims the mail.
 */
using System;

public class PlayerMailData
{
    private uint _mailID;
    private int _type;
    private int _senderID;
    private string _senderName;
    private string _title;
    private DateTime _sendTime;
    private string _content;
    private bool _isRead;
    /// <summary>
    /// A jagged array kept by reference; changes made through the caller's array also show here.
    /// Its meaning is not interpreted in this class.
    /// </summary>
    private int[][] _others;
    private bool _hasAttachment;

    public PlayerMailData(uint pMailID, int pType, int pSenderID, string pSenderName, string pTitle, DateTime psendTime, string pContent, bool pIsRead, int[][] pothers, bool pIsGot)
    {
        _mailID = pMailID;
        _type = pType;
        _senderID = pSenderID;
        _senderName = pSenderName;
        _title = pTitle;
        _sendTime = psendTime;
        _content = pContent;
        _others = pothers;
        _isRead = pIsRead;
        // The constructor's pIsGot argument is what fills hasAttachment.
        _hasAttachment = pIsGot;
    }

    public uint mailID
    {
        get { return _mailID; }
    }

    public int type
    {
        get { return _type; }
    }

    public int senderID
    {
        get { return _senderID; }
    }

    public string senderName
    {
        get { return _senderName; }
    }

    public string title
    {
        get { return _title; }
    }

    public DateTime sendTime
    {
        get { return _sendTime; }
    }

    public string content
    {
        get { return _content; }
        set
        {
            _content = value;
        }
    }

    public bool isRead
    {
        get { return _isRead; }
        set
        {
            _isRead = value;
        }
    }

    /// <summary>
    /// The setter replaces the whole array reference rather than copying its elements.
    /// </summary>
    public int[][] others
    {
        get { return _others; }
        set
        {
            _others = value;
        }
    }

    public bool hasAttachment
    {
        get { return _hasAttachment; }
        set
        {
            _hasAttachment = value;
        }
    }
}
