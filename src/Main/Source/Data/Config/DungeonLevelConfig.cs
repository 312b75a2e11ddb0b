/*
 * Describes one story dungeon level: name and description, type and chapter, entry level and
 * preceding dungeon, time limit, camera height, coin and experience arrays, star conditions,
 * first-time, normal and elite drops, recommended fight power and the elite bonus. instance splits
 * one row on '|' and assigns eighteen fields by position, so the row needs at least eighteen
 * fields or indexing throws.
 */
using System;
using System.Reflection;

/// <summary>
/// 剧情副本配置
/// </summary>
[System.Reflection.ObfuscationAttribute(Exclude = true)]
public class DungeonLevelConfig
{
    public int id;  //ID
    public string dName;  //名称
    public string desc;  //描述
    public int type;  //副本类型
    public int chapter;  //章节
    public int enterLevel;  //进入等级
    public int preDungeon;  //前置副本
    public float maxTime;  //限时
    public float cameraHeight;  //镜头高度
    public int[] coins;  //金币
    public int[] exps;  //经验
    public int[][] winCondition;  //星级条件
    public int[] firstDropGoods;  //首次掉落
    public int[][] normalEndingDrawing;  //普通掉落
    public int[][] eliteEndingDrawing;  //精英掉落
    public int recommendFightPower;  //推荐战力
    public int eliteRecommendFightPower;  //精英推荐战力
    public float eliteValueUp;  //精英加成

    public static DungeonLevelConfig instance(string str)
    {
        DungeonLevelConfig config = new DungeonLevelConfig();
        // Every member sits at a fixed index from 0 to 17. Inserting a field in the data shifts
        // all later assignments, so this list and the data layout must change together. Fields 7,
        // 8 and 17 are the only ones parsed as floats.
        string[] arr = str.Split(new char[] { '|' });
        config.id = DataUtil.strToInt(arr[0]);
        config.dName = DataUtil.strToStr(arr[1]);
        config.desc = DataUtil.strToStr(arr[2]);
        config.type = DataUtil.strToInt(arr[3]);
        config.chapter = DataUtil.strToInt(arr[4]);
        config.enterLevel = DataUtil.strToInt(arr[5]);
        config.preDungeon = DataUtil.strToInt(arr[6]);
        config.maxTime = DataUtil.strToFloat(arr[7]);
        config.cameraHeight = DataUtil.strToFloat(arr[8]);
        config.coins = DataUtil.strToIntArr(arr[9]);
        config.exps = DataUtil.strToIntArr(arr[10]);
        config.winCondition = DataUtil.strToIntArrs(arr[11]);
        config.firstDropGoods = DataUtil.strToIntArr(arr[12]);
        config.normalEndingDrawing = DataUtil.strToIntArrs(arr[13]);
        config.eliteEndingDrawing = DataUtil.strToIntArrs(arr[14]);
        config.recommendFightPower = DataUtil.strToInt(arr[15]);
        config.eliteRecommendFightPower = DataUtil.strToInt(arr[16]);
        config.eliteValueUp = DataUtil.strToFloat(arr[17]);
        return config;
    }
}
