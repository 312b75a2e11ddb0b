/*
 * First-in, first-out buffer of protocol messages: addProto tags each message with its ID and
 * appends it, and getNextProtoObj removes the oldest one, or returns null when the buffer is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProtoQueue
{
    private List<DynamicObj> _cachProto = new List<DynamicObj>();
    private bool _isRunning;
    public ProtoQueue()
    {
        
    }

    public void start()
    {
        _isRunning = true;
    }

    public void stop()
    {
        _isRunning = false;
    }

    public void reset()
    {
        _cachProto.Clear();
    }

    /**
     * 往队列中追加proto，会将protoID写入msg中，来暂存protoID
     * */
    public void addProto(uint protoID, DynamicObj msg)
    {
        // The ID is stored under "protoid" in the message itself, so a reader can get it back
        // after dequeuing.
        msg["protoid"] = protoID;
        _cachProto.Add(msg);
    }
    public DynamicObj getNextProtoObj()
    {
        if (this._cachProto == null || this._cachProto.Count == 0)
        {
            return null;
        }
        DynamicObj msg = this._cachProto[0];
        this._cachProto.RemoveAt(0);
        return msg;
    }
}
