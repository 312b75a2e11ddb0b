/*
 * Groups one side's heroes, monsters and buildings in three public lists, with typed Add and
 * Remove overloads. The combined views skip null entries (destroyed Unity objects compare equal to
 * null) and build a new list on every read. Pause, Resume and Die act through these views, while
 * the death checks count null members as dead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗中的一方队伍：英雄、怪物、建筑
/// </summary>
public class Team {
    public List<HeroAction> heros = new List<HeroAction>();
    public List<MonAction> mons = new List<MonAction>();
    public List<BuildingAction> building = new List<BuildingAction>();

    public void Add(HeroAction ha) {
        heros.Add(ha);
    }

    public void Add(MonAction ma) {
        mons.Add(ma);
    }

    public void Add(BuildingAction ba) {
        building.Add(ba);
    }

    public void Remove(HeroAction ha) {
        heros.Remove(ha);
    }

    public void Remove(MonAction ma) {
        mons.Remove(ma);
    }

    public void Remove(BuildingAction ba) {
        building.Remove(ba);
    }

    /// <summary>
    /// This total includes null entries still in the lists, unlike allMono and actionsBase.
    /// </summary>
    public int Count() {
        return heros.Count + mons.Count + building.Count;
    }

    public void Clear() {
        heros.Clear();
        mons.Clear();
        building.Clear();
    }

    /// <summary>
    /// 队伍里所有还存在的成员
    /// </summary>
    public List<MonoBehaviour> allMono {
        get {
            // The order is heroes, then monsters, then buildings. Buildings are not ActionBase, so
            // they appear here but are left out of actionsBase, getAction, Pause and Resume.
            List<MonoBehaviour> list = new List<MonoBehaviour>(actionsBase);
            list.AddRange(building.FindAll(a => a != null));
            return list;
        }
    }

    public List<ActionBase> actionsBase {
        get {
            List<ActionBase> list = new List<ActionBase>(heros.FindAll(a => a != null));
            list.AddRange(mons.FindAll(a => a != null));
            return list;
        }
    }

    public IList<GameObject> actions {
        get { return allMono.ConvertAll(m => m.gameObject); }
    }

    public List<Transform> getAllTransform() {
        return allMono.ConvertAll(m => m.transform);
    }

    public ActionBase getAction(int id) {
        return actionsBase.Find(a => a.id == id);
    }

    public void Pause() {
        foreach (ActionBase a in actionsBase) {
            a.pause();
        }
    }

    public void Resume() {
        foreach (ActionBase a in actionsBase) {
            a.resume();
        }
    }

    /// <summary>
    /// 全队阵亡：还活着的成员立即死亡
    /// </summary>
    public void Die() {
        foreach (MonoBehaviour m in allMono) {
            if (m is HeroAction && (m as HeroAction).hp > 0) {
                (m as HeroAction).setDieImmediately(0);
            } else if (m is MonAction && (m as MonAction).hp > 0) {
                (m as MonAction).setDieImmediately(0);
            } else if (m is BuildingAction && (m as BuildingAction).hp > 0) {
                (m as BuildingAction).setDieImmediately();
            }
        }
    }

    public bool isAllHeroDead() {
        // This is true for an empty hero list, since TrueForAll holds when there are no elements.
        return heros.TrueForAll(a => a == null || a.hp <= 0);
    }

    public bool isAllDead() {
        return isAllHeroDead() && mons.TrueForAll(a => a == null || a.hp <= 0)
            && building.TrueForAll(a => a == null || a.hp <= 0);
    }
}
