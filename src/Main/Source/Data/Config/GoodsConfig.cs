using System;
using System.Reflection;

/// <summary>
/// 物品配置（DataUtil.readGoodsConfig 读入）
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class GoodsConfig
{
    public int goodsId;  //ID
    public string name;  //名称
    public int type;  //类型
    public int subType;  //子类型
    public int quality;  //品质
    public int iconId;  //图标
    public string desc;  //描述
    public int equipLevel;  //装备等级
    public int equipHeroType;  //装备武将类型
    public int equipRequireMilitary;  //需要军衔
    public int buyGold;  //购买金币
    public int sell_gold;  //出售金币
    public int buyRmb;  //购买钻石
    public int stackMax;  //堆叠上限
    public int addExp;  //增加经验
    public int addForgeExp;  //增加锻造经验
    public int physicalRecover;  //恢复体力
    public int composable;  //可合成
    public int salable;  //可出售
    public int[] gotDungeon;  //产出副本
    public int[] gotElitedungeon;  //产出精英副本
    public int[] gotActive;  //产出活动
    public int hpAdd;  //生命
    public int defAdd;  //防御
    public int attAdd;  //攻击
    public int critical;  //暴击
    public int[][] composeParts;  //合成部件
    public int[][] decomposeNum;  //分解
    public int[][] composeNeed;  //合成需要
    public int[] setJewel;  //镶嵌宝石
    public string insetTips;  //镶嵌提示
    public int[][] reward;  //礼包奖励
    public int jewelGrow;  //宝石成长
    public int canTrade;  //可交易
}
