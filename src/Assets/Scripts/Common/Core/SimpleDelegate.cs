/*
 * Shared delegate types. The global VoidDelegate and the namespaced SimpleDelegate.VoidDelegate
 * are distinct types, and TimerUtil takes the namespaced one.
 */
using UnityEngine;

public delegate void VoidDelegate();

namespace SimpleDelegate
{
    public delegate void VoidDelegate();
    public delegate void ObjDelegate(object obj);
    public delegate void ObjsDelegate(params object[] objs);
    public delegate void IntAndObjDelegate(int i, object obj);
    public delegate void StrDelegate(string str);
    public delegate void DyObjDelegate(DynamicObj obj);
    public delegate void GameObjsDelegate(GameObject[] objs);
    public delegate void TDelegate<T>(T t);
}
