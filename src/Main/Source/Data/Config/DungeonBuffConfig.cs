using System;
using System.Reflection;

/// <summary>
/// 副本BUFF配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DungeonBuffConfig
{
}
