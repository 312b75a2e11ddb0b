/*
 * Holds layer name strings as compile-time constants, so callers use a field instead of retyping
 * the literal.
 */
using UnityEngine;

/// <summary>
/// 层级常量,是对层级字符串的一个封装,目的是为了避免输入错误
/// </summary>
public class LayerConstant
{
       public const string AIR = "air";
       public const string GROUND = "Ground";
       public const string ENEMY = "enemy";
       public const string UI = "UI";
       public const string UI3D = "UI3D";
       public const string TEAM = "team"; //队友
}
