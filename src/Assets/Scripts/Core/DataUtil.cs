/*
 * Serializes game configuration tables (goods, monsters, active skills, dungeon maps) to a compact
 * length-prefixed binary layout, reads them back, and parses spreadsheet-style bracketed text such
 * as "[20,103]" into int, float and string arrays. Each write method builds the bytes in an
 * ArrayList through writeObj, which chooses an encoding from the runtime type of each value. The
 * matching read method walks a BinaryReader with the read helpers in exactly the same field order,
 * so writer and reader must always change together. Goods, monster and skill tables are saved as
 * hex text, while dungeon maps are saved as raw bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;


public class DataUtil
{
    /// <summary>
    /// 克隆怪物配置表数据
    /// </summary>
    public static MonsterConfig cloneMonsterConfig(MonsterConfig mcf)
    {
        if (mcf == null)
            return null;
        // Deep-copies through a LitJson round trip, so the copy holds only what LitJson serializes
        // and maps back onto MonsterConfig.
        var js = LitJson.JsonMapper.ToJson(mcf);
        var monstercf = LitJson.JsonMapper.ToObject<MonsterConfig>(js);
        return monstercf;
    }
    /// <summary>
    /// 克隆
    /// </summary>
    public static object Clone(object source)
    {
        // The Clone streaming context goes to any serialization callbacks. Every object reached
        // from source must be serializable for BinaryFormatter, or Serialize throws.
        BinaryFormatter bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, source);
        // Rewinds the stream so that Deserialize starts at the first byte just written rather than
        // at the end.
        ms.Position = 0;
        object dist = bf.Deserialize(ms);
        ms.Close();
        return dist;
    }
    /// <summary>
    /// Layout: a 4-byte record count, then each record's fields in the order below. The result is
    /// saved as hex text, so readGoodsConfig needs the file's text passed through strToByteArr
    /// first.
    /// </summary>
    public static void writeGoodsConfig(IList<GoodsConfig> goods, string path)
    {
        // Clears any earlier file first; File.Delete does not throw when the file is absent.
        File.Delete(path);
        ArrayList bw = new ArrayList();
        //物品数量;
        int count = goods.Count;
        // The count comes first because readGoodsConfig reads it with ReadInt32 to know how many
        // records follow.
        bw.AddRange(BitConverter.GetBytes(count));
        for (int i = 0; i < count; i++)
        {
            GoodsConfig goodCf = goods[i];
            // This field order and each field's encoding must match readGoodsConfig exactly; a
            // single swap or a skipped field shifts every later read.
            writeObj(bw, goodCf.goodsId);
            writeObj(bw, goodCf.name);
            writeObj(bw, goodCf.type);
            writeObj(bw, goodCf.subType);
            writeObj(bw, goodCf.quality);
            writeObj(bw, goodCf.iconId);
            writeObj(bw, goodCf.desc);
            writeObj(bw, goodCf.equipLevel);
            writeObj(bw, goodCf.equipHeroType);
            writeObj(bw, goodCf.equipRequireMilitary);
            writeObj(bw, goodCf.buyGold);
            writeObj(bw, goodCf.sell_gold);
            writeObj(bw, goodCf.buyRmb);
            writeObj(bw, goodCf.stackMax);
            writeObj(bw, goodCf.addExp);
            writeObj(bw, goodCf.addForgeExp);
            writeObj(bw, goodCf.physicalRecover);
            writeObj(bw, goodCf.composable);
            writeObj(bw, goodCf.salable);
            writeObj(bw, goodCf.gotDungeon);
            writeObj(bw, goodCf.gotElitedungeon);
            writeObj(bw, goodCf.gotActive);
            writeObj(bw, goodCf.hpAdd);
            writeObj(bw, goodCf.defAdd);
            writeObj(bw, goodCf.attAdd);
            writeObj(bw, goodCf.critical);
            writeObj(bw, goodCf.composeParts);
            writeObj(bw, goodCf.decomposeNum);
            writeObj(bw, goodCf.composeNeed);
            writeObj(bw, goodCf.setJewel);
            writeObj(bw, goodCf.insetTips);
            writeObj(bw, goodCf.reward);
            writeObj(bw, goodCf.jewelGrow);
        }
        // AddRange of a byte[] stores each byte as a boxed item, so ToArray(typeof(byte)) can
        // rebuild a flat byte[].
        var bytes = bw.ToArray(typeof(byte)) as byte[];
        var str = byteArrToStr(bytes);
        // Two hex characters per byte, so the file is twice the length of the binary data.
        File.WriteAllText(path, str, Encoding.UTF8);
    }
    public static List<GoodsConfig> readGoodsConfig(byte[] bs)
    {
        BinaryReader br = new BinaryReader(new MemoryStream(bs));
        List<GoodsConfig> lst = new List<GoodsConfig>();
        // The leading 4-byte count written by writeGoodsConfig says how many records to read.
        int count = br.ReadInt32();
        for (int j = 0; j < count; j++)
        {
            GoodsConfig goods = new GoodsConfig();
            goods.goodsId = readInt(br);
            goods.name = readStr(br);
            goods.type = readInt(br);
            goods.subType = readInt(br);
            goods.quality = readInt(br);
            goods.iconId = readInt(br);
            goods.desc = readStr(br);
            goods.equipLevel = readInt(br);
            goods.equipHeroType = readInt(br);
            goods.equipRequireMilitary = readInt(br);
            goods.buyGold = readInt(br);
            goods.sell_gold = readInt(br);
            goods.buyRmb = readInt(br);
            goods.stackMax = readInt(br);
            goods.addExp = readInt(br);
            goods.addForgeExp = readInt(br);
            goods.physicalRecover = readInt(br);
            goods.composable = readInt(br);
            goods.salable = readInt(br);
            // readIntArr and readIntArrs expect the length-prefixed form that writeObj gives int[]
            // and int[][] values.
            goods.gotDungeon = readIntArr(br);
            goods.gotElitedungeon = readIntArr(br);
            goods.gotActive = readIntArr(br);
            goods.hpAdd = readInt(br);
            goods.defAdd = readInt(br);
            goods.attAdd = readInt(br);
            goods.critical = readInt(br);
            goods.composeParts = readIntArrs(br);
            goods.decomposeNum = readIntArrs(br);
            goods.composeNeed = readIntArrs(br);
            goods.setJewel = readIntArr(br);
            goods.insetTips = readStr(br);
            goods.reward = readIntArrs(br);
            goods.jewelGrow = readInt(br);
            lst.Add(goods);
        }
        return lst;
    }
    #region
    /// <summary>
    /// Same scheme as writeGoodsConfig: a count, then fixed-order fields for each monster, stored
    /// as hex text.
    /// </summary>
    public static void writeMonsterConfig(IList<MonsterConfig> goods, string path)
    {
        File.Delete(path);
        ArrayList bw = new ArrayList();
        //物品数量;
        int count = goods.Count;
        bw.AddRange(BitConverter.GetBytes(count));
        for (int i = 0; i < count; i++)
        {
            MonsterConfig goodCf = goods[i];
            writeObj(bw, goodCf.id);
            writeObj(bw, goodCf.name);
            writeObj(bw, goodCf.model);
            writeObj(bw, goodCf.desc);
            writeObj(bw, goodCf.colorID);
            writeObj(bw, goodCf.isMoveable);
            writeObj(bw, goodCf.race);
            writeObj(bw, goodCf.type);
            writeObj(bw, goodCf.lv);
            writeObj(bw, goodCf.hp);
            writeObj(bw, goodCf.attack);
            writeObj(bw, goodCf.defence);
            writeObj(bw, goodCf.crticalRate);
            writeObj(bw, goodCf.melee);
            writeObj(bw, goodCf.attackDistance);
            writeObj(bw, goodCf.attackInterval);
            writeObj(bw, goodCf.actions);
            writeObj(bw, goodCf.skill);
            writeObj(bw, goodCf.antiInterrupt);
            writeObj(bw, goodCf.wild);
            writeObj(bw, goodCf.scanRange);
            writeObj(bw, goodCf.moveSpeed);
            writeObj(bw, goodCf.scale);
            writeObj(bw, goodCf.appearWay);
            writeObj(bw, goodCf.isHero);
            writeObj(bw, goodCf.weapon);
            writeObj(bw, goodCf.bulletID);
            writeObj(bw, goodCf.crystalType);
            writeObj(bw, goodCf.bossAI);
            writeObj(bw, goodCf.sceneDrop);
        }
        var bytes = bw.ToArray(typeof(byte)) as byte[];
        var str = byteArrToStr(bytes);
        File.WriteAllText(path, str, Encoding.UTF8);
    }
    public static List<MonsterConfig> readMonsterConfig(byte[] bs)
    {
        BinaryReader br = new BinaryReader(new MemoryStream(bs));
        List<MonsterConfig> lst = new List<MonsterConfig>();
        int count = br.ReadInt32();
        for (int j = 0; j < count; j++)
        {
            MonsterConfig goods = new MonsterConfig();
            goods.id = readInt(br);
            goods.name = readStr(br);
            goods.model = readStr(br);
            goods.desc = readStr(br);
            goods.colorID = readInt(br);
            goods.isMoveable = readInt(br);
            goods.race = readInt(br);
            goods.type = readInt(br);
            goods.lv = readInt(br);
            goods.hp = readInt(br);
            goods.attack = readInt(br);
            goods.defence = readInt(br);
            goods.crticalRate = readInt(br);
            goods.melee = readInt(br);
            // A readFloat here pairs with a value that writeObj wrote as a 4-byte float; if the
            // writer's value had been an int, the bits would be read as a float.
            goods.attackDistance = readFloat(br);
            goods.attackInterval = readFloat(br);
            goods.actions = readIntArr(br);
            goods.skill = readIntArr(br);
            goods.antiInterrupt = readIntArrs(br);
            goods.wild = readIntArrs(br);
            goods.scanRange = readInt(br);
            goods.moveSpeed = readFloat(br);
            goods.scale = readFloat(br);
            goods.appearWay = readInt(br);
            goods.isHero = readInt(br);
            goods.weapon = readInt(br);
            goods.bulletID = readInt(br);
            goods.crystalType = readInt(br);
            goods.bossAI = readInt(br);
            goods.sceneDrop = readInt(br);
            lst.Add(goods);
        }
        return lst;
    }
    #endregion


    #region
    /// <summary>
    /// Same scheme again for skills: a count, then 47 fields for each skill in a fixed order,
    /// stored as hex text.
    /// </summary>
    public static void writeSkillConfig(IList<ActiveSkill> goods, string path)
    {
        File.Delete(path);
        ArrayList bw = new ArrayList();
        //物品数量;
        int count = goods.Count;
        bw.AddRange(BitConverter.GetBytes(count));
        for (int i = 0; i < count; i++)
        {
            ActiveSkill goodCf = goods[i];
            writeObj(bw, goodCf.id);
            writeObj(bw, goodCf.name);
            writeObj(bw, goodCf.iconID);
            writeObj(bw, goodCf.desc);
            writeObj(bw, goodCf.effectID);
            writeObj(bw, goodCf.isCollision);
            writeObj(bw, goodCf.shakeType);
            writeObj(bw, goodCf.shakeDuration);
            writeObj(bw, goodCf.shakePower);
            writeObj(bw, goodCf.actionID);
            writeObj(bw, goodCf.type);
            writeObj(bw, goodCf.duration);
            writeObj(bw, goodCf.lockPosition);
            writeObj(bw, goodCf.lockDirection);
            writeObj(bw, goodCf.moveSpeed);
            writeObj(bw, goodCf.hideWeapon);
            writeObj(bw, goodCf.buffID);
            writeObj(bw, goodCf.buffRate);
            writeObj(bw, goodCf.interval);
            writeObj(bw, goodCf.effectArea);
            writeObj(bw, goodCf.effectRange);
            writeObj(bw, goodCf.effectDelay);
            writeObj(bw, goodCf.effectRate);
            writeObj(bw, goodCf.effectInterval);
            writeObj(bw, goodCf.position);
            writeObj(bw, goodCf.defPos);
            writeObj(bw, goodCf.bind);
            writeObj(bw, goodCf.target);
            writeObj(bw, goodCf.powFactor);
            writeObj(bw, goodCf.skillCD);
            writeObj(bw, goodCf.monsterID);
            writeObj(bw, goodCf.callNum);
            writeObj(bw, goodCf.callRang);
            writeObj(bw, goodCf.callCurCount);
            writeObj(bw, goodCf.uiEffect);
            writeObj(bw, goodCf.approach);
            writeObj(bw, goodCf.effBind);
            writeObj(bw, goodCf.sound);
            writeObj(bw, goodCf.hitBack);
            writeObj(bw, goodCf.isRole);
            writeObj(bw, goodCf.learnLv);
            writeObj(bw, goodCf.learnGold);
            writeObj(bw, goodCf.powGrow);
            writeObj(bw, goodCf.fightAdd);
            writeObj(bw, goodCf.fightAddGrow);
            writeObj(bw, goodCf.preDelay);
            writeObj(bw, goodCf.preEffect);
        }
        var bytes = bw.ToArray(typeof(byte)) as byte[];
        var str = byteArrToStr(bytes);
        File.WriteAllText(path, str, Encoding.UTF8);
    }
    /// <summary>
    /// Mirror of writeSkillConfig; defPos comes back as a float[], monsterID as an int[] and
    /// effBind as a string[].
    /// </summary>
    public static List<ActiveSkill> readSkillConfig(byte[] bs)
    {
        BinaryReader br = new BinaryReader(new MemoryStream(bs));
        List<ActiveSkill> lst = new List<ActiveSkill>();
        int count = br.ReadInt32();
        for (int j = 0; j < count; j++)
        {
            ActiveSkill goods = new ActiveSkill();
            goods.id = readInt(br);
            goods.name = readStr(br);
            goods.iconID = readInt(br);
            goods.desc = readStr(br);
            goods.effectID = readInt(br);
            goods.isCollision = readInt(br);
            goods.shakeType = readInt(br);
            goods.shakeDuration = readFloat(br);
            goods.shakePower = readFloat(br);
            goods.actionID = readInt(br);
            goods.type = readInt(br);
            goods.duration = readFloat(br);
            goods.lockPosition = readInt(br);
            goods.lockDirection = readInt(br);
            goods.moveSpeed = readFloat(br);
            goods.hideWeapon = readInt(br);
            goods.buffID = readInt(br);
            goods.buffRate = readInt(br);
            goods.interval = readFloat(br);
            goods.effectArea = readInt(br);
            goods.effectRange = readFloat(br);
            goods.effectDelay = readFloat(br);
            goods.effectRate = readFloat(br);
            goods.effectInterval = readFloat(br);
            goods.position = readInt(br);
            goods.defPos = readFloatArr(br);
            goods.bind = readInt(br);
            goods.target = readInt(br);
            goods.powFactor = readInt(br);
            goods.skillCD = readFloat(br);
            goods.monsterID = readIntArr(br);
            goods.callNum = readInt(br);
            goods.callRang = readInt(br);
            goods.callCurCount = readInt(br);
            goods.uiEffect = readInt(br);
            goods.approach = readFloat(br);
            goods.effBind = readStrArr(br);
            goods.sound = readStr(br);
            goods.hitBack = readFloat(br);
            goods.isRole = readInt(br);
            goods.learnLv = readInt(br);
            goods.learnGold = readInt(br);
            goods.powGrow = readInt(br);
            goods.fightAdd = readInt(br);
            goods.fightAddGrow = readInt(br);
            goods.preDelay = readFloat(br);
            goods.preEffect = readStr(br);
            lst.Add(goods);
        }
        return lst;
    }
    #endregion


    #region
    /// <summary>
    /// Nested layout: a dungeon count; for each dungeon its id and map count; for each map its
    /// fields, a spawn-range count with its ranges, then an enemy count with its enemies.
    /// </summary>
    public static void writeDungeonMapConfig(IList<DungeonTool.DungeonMapsConfig> goods, string path)
    {
        File.Delete(path);
        ArrayList bw = new ArrayList();
        //物品数量;
        int count = goods.Count;
        bw.AddRange(BitConverter.GetBytes(count));
        for (int i = 0; i < count; i++)
        {
            DungeonTool.DungeonMapsConfig dmCf = goods[i];
            writeObj(bw, dmCf.dungeonID);
            // Each nested list is preceded by its count, which is what lets readDungeonMapConfig
            // size its loops.
            writeObj(bw, dmCf.maps.Count);
            for (int j = 0; j < dmCf.maps.Count; j++)
            {
                var m = dmCf.maps[j];
                writeObj(bw, m.id);
                writeObj(bw, m.sceneName);
                writeObj(bw, m.cameraDirection);
                writeObj(bw, m.jumpPoint);
                writeObj(bw, m.lightWalls);
                writeObj(bw, m.playerInfo.position);
                writeObj(bw, m.playerInfo.rotation);
                writeObj(bw, m.spawnRanges.Length);
                for (int k = 0; k < m.spawnRanges.Length; k++)
                {
                    writeObj(bw, m.spawnRanges[k].center);
                    writeObj(bw, m.spawnRanges[k].range);
                    writeObj(bw, m.spawnRanges[k].batch);
                    writeObj(bw, m.spawnRanges[k].batchName);
                }
                writeObj(bw, m.enemyInfo.Length);
                for (int k = 0; k < m.enemyInfo.Length; k++)
                {
                    writeObj(bw, m.enemyInfo[k].enemyID);
                    writeObj(bw, m.enemyInfo[k].enemyPosition);
                    writeObj(bw, m.enemyInfo[k].enemyRotation);
                    writeObj(bw, m.enemyInfo[k].batchIndex);
                    writeObj(bw, m.enemyInfo[k].batchName);
                    writeObj(bw, m.enemyInfo[k].attGroupIndex);
                    // The bool is written as int 1 or 0 because writeObj has no bool case and
                    // would throw.
                    writeObj(bw, m.enemyInfo[k].autoFindTarget ? 1 : 0);
                }
            }
        }
        var bytes = bw.ToArray(typeof(byte)) as byte[];
        // Unlike the other tables this one is written as raw bytes, so readDungeonMapConfig can
        // take the file's bytes directly.
        File.WriteAllBytes(path, bytes);
    }
    /// <summary>
    /// Rebuilds the nested structure by reading the counts written by writeDungeonMapConfig and
    /// creating fresh objects at each level.
    /// </summary>
    public static List<DungeonTool.DungeonMapsConfig> readDungeonMapConfig(byte[] bs)
    {
        BinaryReader br = new BinaryReader(new MemoryStream(bs));
        List<DungeonTool.DungeonMapsConfig> lst = new List<DungeonTool.DungeonMapsConfig>();
        int count = br.ReadInt32();
        for (int j = 0; j < count; j++)
        {
            DungeonTool.DungeonMapsConfig goods = new DungeonTool.DungeonMapsConfig();
            goods.dungeonID = readInt(br);
            var count2 = readInt(br);
            for (int i = 0; i < count2; i++)
            {
                DungeonTool.LevelMapConfig lmc = new DungeonTool.LevelMapConfig();
                lmc.id = readInt(br);
                lmc.sceneName = readStr(br);
                lmc.cameraDirection = readInt(br);
                lmc.jumpPoint = readFloatArr(br);
                lmc.lightWalls = readIntArr(br);
                // playerInfo is created here before its position and rotation are filled.
                lmc.playerInfo = new DungeonTool.PlayerMapSpawnerData();
                lmc.playerInfo.position = readFloatArr(br);
                lmc.playerInfo.rotation = readFloatArr(br);
                int count3 = readInt(br);
                List<DungeonTool.SpawnRangeData> lst2 = new List<DungeonTool.SpawnRangeData>();
                for (int k = 0; k < count3; k++)
                {
                    DungeonTool.SpawnRangeData srd = new DungeonTool.SpawnRangeData();
                    srd.center = readFloatArr(br);
                    srd.range = readFloat(br);
                    srd.batch = readInt(br);
                    srd.batchName = readStr(br);
                    lst2.Add(srd);
                }
                lmc.spawnRanges = lst2.ToArray();
                var count4 = readInt(br);
                List<DungeonTool.EnemyMapSpawnerData> lst3 = new List<DungeonTool.EnemyMapSpawnerData>();
                for (int k = 0; k < count4; k++)
                {
                    DungeonTool.EnemyMapSpawnerData emsd = new DungeonTool.EnemyMapSpawnerData();
                    emsd.enemyID = readInt(br);
                    emsd.enemyPosition = readFloatArr(br);
                    emsd.enemyRotation = readFloatArr(br);
                    emsd.batchIndex = readInt(br);
                    emsd.batchName = readStr(br);
                    emsd.attGroupIndex = readInt(br);
                    // Any stored value other than 1 reads back as false.
                    emsd.autoFindTarget = readInt(br) == 1 ? true : false;
                    lst3.Add(emsd);
                }
                lmc.enemyInfo = lst3.ToArray();
                goods.maps.Add(lmc);
            }
            lst.Add(goods);
        }
        return lst;
    }
    #endregion


    #region 写通用函数
    /// <summary>
    /// Encodes one value based on its runtime type. A null or an unlisted type, such as bool or
    /// double, throws, naming the value in the message.
    /// </summary>
    public static void writeObj(ArrayList bw, object obj)
    {
        if (obj is int)
        {
            // An int becomes 4 bytes from BitConverter with no prefix; the reader must know the
            // type from its field position.
            bw.AddRange(BitConverter.GetBytes((int)obj));
        }
        else if (obj is int[])
        {
            writeIntArr(bw, obj as int[]);
        }
        else if (obj is int[][])
        {
            writeIntArrs(bw, obj as int[][]);
        }
        else if (obj is float)
        {
            bw.AddRange(BitConverter.GetBytes((float)obj));
        }
        else if(obj is float[])
        {
            writeFloatArr(bw, obj as float[]);
        }
        else if (obj is float[][])
        {
            writeFloatArrs(bw, obj as float[][]);
        }
        else if (obj is string)
        {
            writeStr(bw, obj as string);
        }
        else if (obj is string[])
        {
            writeStrArr(bw, obj as string[]);
        }
        else if (obj is string[][])
        {
            writeStrArrs(bw, obj as string[][]);
        }
        else
        {
            throw new Exception("undied type :" + obj);
        }
    }
    /// <summary>
    /// Layout: a 4-byte length, then 4 bytes per element. Example: [20,103] becomes 12 bytes.
    /// </summary>
    public static void writeIntArr(ArrayList bw, int[] arr)
    {
        int len = arr.Length;
        bw.AddRange(BitConverter.GetBytes(len));
        for (int k = 0; k < len; k++)
        {
            bw.AddRange(BitConverter.GetBytes(arr[k]));
        }
    }
    /// <summary>
    /// A 4-byte outer count, then each inner array in writeIntArr form, so inner arrays may differ
    /// in length.
    /// </summary>
    public static void writeIntArrs(ArrayList bw, int[][] arr)
    {
        int len = arr.Length;
        bw.AddRange(BitConverter.GetBytes(len));
        for (int k = 0; k < len; k++)
        {
            writeIntArr(bw, arr[k]);
        }
    }
    /// <summary>
    /// The prefix is the UTF-8 byte count, not the character count. Example: "攻击" is 2 characters
    /// but 6 bytes, so the prefix is 6.
    /// </summary>
    public static void writeStr(ArrayList bw, string str)
    {
        byte[] bts = Encoding.UTF8.GetBytes(str);
        bw.AddRange(BitConverter.GetBytes(bts.Length));
        bw.AddRange(bts);
    }
    public static void writeStrArr(ArrayList bw, string[] strarr)
    {
        int len = strarr.Length;
        bw.AddRange(BitConverter.GetBytes(len));
        for (int k = 0; k < len; k++)
        {
            writeStr(bw, strarr[k]);
        }
    }
    public static void writeStrArrs(ArrayList bw, string[][] strarr)
    {
        int len = strarr.Length;
        bw.AddRange(BitConverter.GetBytes(len));
        for (int k = 0; k < len; k++)
        {
            writeStrArr(bw, strarr[k]);
        }
    }
    public static void writeFloatArr(ArrayList bw, float[] arr)
    {
        int len = arr.Length;
        bw.AddRange(BitConverter.GetBytes(len));
        for (int k = 0; k < len; k++)
        {
            bw.AddRange(BitConverter.GetBytes(arr[k]));
        }
    }
    public static void writeFloatArrs(ArrayList bw, float[][] arr)
    {
        int len = arr.Length;
        bw.AddRange(BitConverter.GetBytes(len));
        for (int k = 0; k < len; k++)
        {
            writeFloatArr(bw, arr[k]);
        }
    }

    /// <summary>
    /// Reads the 4 bytes that writeObj wrote for an int.
    /// </summary>
    public static int readInt(BinaryReader br)
    {
        return br.ReadInt32();
    }
    /// <summary>
    /// A negative length read from corrupt data makes the array allocation throw; a stream that
    /// ends early makes ReadInt32 throw.
    /// </summary>
    public static int[] readIntArr(BinaryReader br)
    {
        int len = br.ReadInt32();
        int[] arr = new int[len];
        for (int i = 0; i < len; i++)
        {
            arr[i] = br.ReadInt32();
        }
        return arr;
    }
    public static int[][] readIntArrs(BinaryReader br)
    {
        int len = br.ReadInt32();
        int[][] arr = new int[len][];
        for (int i = 0; i < len; i++)
        {
            arr[i] = readIntArr(br);
        }
        return arr;
    }
    public static float readFloat(BinaryReader br)
    {
        return br.ReadSingle();
    }
    public static float[] readFloatArr(BinaryReader br)
    {
        int len = br.ReadInt32();
        float[] arr = new float[len];
        for (int i = 0; i < len; i++)
        {
            arr[i] = br.ReadSingle();
        }
        return arr;
    }
    public static float[][] readFloatArrs(BinaryReader br)
    {
        int len = br.ReadInt32();
        float[][] arr = new float[len][];
        for (int i = 0; i < len; i++)
        {
            arr[i] = readFloatArr(br);
        }
        return arr;
    }
    /// <summary>
    /// ReadBytes returns fewer bytes if the stream ends early, giving a shortened string instead of
    /// an exception.
    /// </summary>
    public static string readStr(BinaryReader br)
    {
        int len = br.ReadInt32();
        byte[] bts = br.ReadBytes(len);
        return Encoding.UTF8.GetString(bts);
    }
    public static string[] readStrArr(BinaryReader br)
    {
        int len = br.ReadInt32();
        string[] arr = new string[len];
        for (int i = 0; i < len; i++)
        {
            arr[i] = readStr(br);
        }
        return arr;
    }
    public static string[][] readStrArrs(BinaryReader br)
    {
        int len = br.ReadInt32();
        string[][] arr = new string[len][];
        for (int i = 0; i < len; i++)
        {
            arr[i] = readStrArr(br);
        }
        return arr;
    }
    #endregion

    #region 字符串转换成数据
    /// <summary>
    /// 字符串转换成int
    /// </summary>
    public static int strToInt(string str)
    {
        // Empty, null and "0" return 0 without parsing.
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return 0;
        }
        int value = 0;
        try
        {
            value = Convert.ToInt32(str);
        }
        catch (Exception e)
        {
            Debug.LogWarning("config int error:" + str);
            // Logs the offending text, then passes the parse failure on to the caller.
            throw e;
        }
        return value;
    }

    /// <summary>
    /// 字符串[20,103]转换成int[]
    /// </summary>
    public static int[] strToIntArr(string str)
    {
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new int[0];
        }
        // Drops the first and last characters, taken to be the brackets. Example: "[20,103]"
        // becomes "20,103". A one-character input other than "0" makes Substring throw.
        str = str.Substring(1, str.Length - 2);
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new int[0];
        }
        var strs = str.Split(',');
        int[] strarr = new int[strs.Length];
        for (int i = 0; i < strarr.Length; i++)
        {
            try
            {
                strarr[i] = Convert.ToInt32(strs[i]);
            }
            catch (Exception e)
            {
                // A bad element is logged and left as 0, while the other elements are still
                // parsed.
                Debug.LogWarning(str + " init int arr error:" + e.Message);
            }
        }
        return strarr;
    }

    /// <summary>
    /// 字符串[20,103],[20,103]转换成int[][]
    /// </summary>
    public static int[][] strToIntArrs(string str)
    {
        try
        {
            if (string.IsNullOrEmpty(str) || str == "0")
            {
                return new int[0][];
            }
            // The input needs an outer bracket pair around the groups. Example: "[[20,103],[5,6]]"
            // becomes "[20,103],[5,6]", then "20,103],[5,6", then "20,103|5,6", and finally
            // {20,103} and {5,6}.
            str = str.Substring(1, str.Length - 2);
            if (string.IsNullOrEmpty(str) || str == "0")
            {
                return new int[0][];
            }
            string[] strs = null;
            if (str.StartsWith("["))
            {
                str = str.Substring(1, str.Length - 2);
                strs = str.Replace("],[", "|").Split('|');
            }
            else if (str.StartsWith("{"))
            {
                str = str.Substring(1, str.Length - 2);
                strs = str.Replace("},{", "|").Split('|');
            }
            else
            {
                // After the outer brackets are removed, the text must start with "[" or "{";
                // otherwise no groups are parsed.
                return new int[0][];
            }
            int[][] strarr = new int[strs.Length][];
            for (int i = 0; i < strarr.Length; i++)
            {
                var strings = strs[i].Split(',');
                int[] valArr = new int[strings.Length];
                for (int j = 0; j < valArr.Length; j++)
                {
                    try
                    {
                        valArr[j] = Convert.ToInt32(strings[j]);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(str + " " + e);
                        // One bad number discards the whole result, not only that group.
                        return new int[0][];
                    }
                }
                strarr[i] = valArr;
            }
            return strarr;
        }
        catch (Exception e)
        {
            // Any other failure, such as a Substring on very short input, is logged and yields an
            // empty array instead of throwing.
            Debug.LogWarning("convert int[][] text:" + str);
            Debug.LogException(e);
            return new int[0][];
        }
    }

    /// <summary>
    /// 字符串转换成float
    /// </summary>
    public static float strToFloat(string str)
    {
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return 0;
        }
        // Convert.ToSingle uses the current culture's number format, and bad text throws to the
        // caller.
        return Convert.ToSingle(str);
    }

    /// <summary>
    /// 字符串[25,50]转换成float[]
    /// </summary>
    public static float[] strToFloatArr(string str)
    {
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new float[0];
        }
        str = str.Substring(1, str.Length - 2);
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new float[0];
        }
        var strs = str.Split(',');
        float[] strarr = new float[strs.Length];
        for (int i = 0; i < strarr.Length; i++)
        {
            // There is no per-element catch here, so one bad value throws out of the method.
            strarr[i] = Convert.ToSingle(strs[i]);
        }
        return strarr;
    }

    /// <summary>
    /// 字符串[25,50],[25,50]转换成float[][]
    /// </summary>
    public static float[][] strToFloatArrs(string str)
    {
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new float[0][];
        }
        str = str.Substring(1, str.Length - 2);
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new float[0][];
        }
        string[] strs = null;
        if (str.StartsWith("["))
        {
            str = str.Substring(1, str.Length - 2);
            strs = str.Replace("],[", "|").Split('|');
        }
        else if (str.StartsWith("{"))
        {
            str = str.Substring(1, str.Length - 2);
            strs = str.Replace("},{", "|").Split('|');
        }
        else
        {
            return new float[0][];
        }
        float[][] strarr = new float[strs.Length][];
        for (int i = 0; i < strarr.Length; i++)
        {
            var strings = strs[i].Split(',');
            float[] vals = new float[strings.Length];
            for (int j = 0; j < vals.Length; j++)
            {
                // As in strToFloatArr, a bad value throws; unlike strToIntArrs, there is no catch.
                vals[j] = Convert.ToSingle(strings[j]);
            }
            strarr[i] = vals;
        }
        return strarr;
    }

    /// <summary>
    /// 字符串
    /// </summary>
    public static string strToStr(string str)
    {
        // Passthrough, so string columns can be handled the same way as the other strToX
        // converters.
        return str;
    }

    /// <summary>
    /// ["aa","bb"]字符串数字转成字符串数组
    /// </summary>
    public static string[] strToStrArr(string str)
    {
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new string[0];
        }
        str = str.Substring(1, str.Length - 2);
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new string[0];
        }
        // Only the brackets are removed: quote characters stay in each element, and a comma inside
        // a quoted value still splits it.
        var strs = str.Split(',');
        return strs;
    }

    /// <summary>
    /// ["aa","bb"],["cc","dd"]转换成string[][]
    /// </summary>
    public static string[][] strToStrArrs(string str)
    {
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new string[0][];
        }
        // Expects the same extra outer brackets as strToIntArrs. Example: "[[a,b],[c]]" gives
        // {a,b} and {c}.
        str = str.Substring(1, str.Length - 2);
        if (string.IsNullOrEmpty(str) || str == "0")
        {
            return new string[0][];
        }
        string[] strs = null;
        if (str.StartsWith("["))
        {
            str = str.Substring(1, str.Length - 2);
            strs = str.Replace("],[", "|").Split('|');
        }
        else if (str.StartsWith("{"))
        {
            str = str.Substring(1, str.Length - 2);
            strs = str.Replace("},{", "|").Split('|');
        }
        else
        {
            return new string[0][];
        }
        string[][] strarr = new string[strs.Length][];
        for (int i = 0; i < strarr.Length; i++)
        {
            var strings = strs[i].Split(',');
            strarr[i] = strings;
        }
        return strarr;
    }
    #endregion

    #region
    /// <summary>
    /// Lowercase hex, two characters per byte. Example: {0x0A, 0xFF} gives "0aff".
    /// </summary>
    public static string byteArrToStr(byte[] arr)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < arr.Length; i++)
        {
            sb.Append(string.Format("{0:x2}", arr[i]));
        }
        return sb.ToString();
    }
    public static byte[] strToByteArr(string str)
    {
        // An odd-length string drops its last character, because len rounds down.
        int len = str.Length / 2;
        var arr = new byte[len];
        for (int i = 0; i < len; i++)
        {
            arr[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
        }

        return arr;
    }
    #endregion


    /// <summary>
    /// Returns the public instance properties of T, or null if creating an instance of T throws,
    /// for example when T has no parameterless constructor.
    /// </summary>
    static PropertyInfo[] getPropertyInfoArray<T>()
    {
        PropertyInfo[] propertyArray = null;

        try
        {
            Type type = typeof(T);

            object obj = System.Activator.CreateInstance(type);

            propertyArray = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        }
        catch (Exception)
        {

        }

        return propertyArray;
    }

    /// <summary>
    /// Reads the whole file into memory, then hands the bytes to the byte[] overload.
    /// </summary>
    string getFileMD5(string path)
    {
        byte[] datas = File.ReadAllBytes(path);
        return getFileMD5(datas);

    }

    /// <summary>
    /// Builds the lowercase hex text of the whole byte array, two characters per byte, just as
    /// byteArrToStr does.
    /// </summary>
    string getFileMD5(byte[] datas)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < datas.Length; i++)
            sb.Append(datas[i].ToString("x2"));
        return sb.ToString();
    }
}
