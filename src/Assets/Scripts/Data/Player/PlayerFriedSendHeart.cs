/*
 * Groups a sender id, a receiver id and a send time as private fields, with an empty constructor.
 */
using System;

public class PlayerFriedSendHeart
{
    private int _senderID;
    private int _recieveID;
    private DateTime _sendTime;

    public PlayerFriedSendHeart()
    {
    }
}
