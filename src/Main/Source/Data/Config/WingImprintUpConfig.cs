using System;
using System.Reflection;

/// <summary>
/// 翅膀印星升级配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class WingImprintUpConfig
{
    public int attrType;  //属性类型
    public int stage;  //阶数
}
