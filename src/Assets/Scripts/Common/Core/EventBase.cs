/// <summary>
/// 事件对象: type为事件类型
/// </summary>
public class EventBase
{
    /// <summary>
    /// The key EventDispatcher uses to find this event's listeners.
    /// </summary>
    public string type;

    public EventBase(string type)
    {
        this.type = type;
    }
}

public class EventParam : EventBase
{
    public EventParam(string type) : base(type)
    {
    }
}

/// <summary>
/// 带参数的事件: objParams为任意参数, dObjParams为键值参数
/// </summary>
public class EventSimpleParam : EventParam
{
    public object objParams;
    public DynamicObj dObjParams;

    public EventSimpleParam(string type, object param = null) : base(type)
    {
        objParams = param;
        // Any other param type leaves dObjParams null.
        dObjParams = param as DynamicObj;
    }

    // 一个字符串数组就是参数本身（如铸币结果），不是没有值的键
    public EventSimpleParam(string type, string[] param) : this(type, (object)param)
    {
    }

    public EventSimpleParam(string type, string[] keys, params object[] values) : base(type)
    {
        // Builds the key-value parameters from keys and values. objParams stays null, and if keys
        // is null both stay null.
        if (keys != null)
        {
            dObjParams = new DynamicObj(keys, values);
        }
    }
}
