// Stand-in for the Unity engine (UnityEngine): small enums and attributes of the core objects.
using System;
namespace UnityEngine
{
    public enum Space { World, Self }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    // a private field that Instantiate copies
    public class SerializeField : Attribute { }
    public class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
