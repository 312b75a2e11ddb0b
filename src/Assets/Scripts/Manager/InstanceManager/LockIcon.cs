/*
 * Shows one skill slot as either a locked placeholder or a skill icon. Each update overload stores
 * the skill and clears the other kind's field, then calls updateLock, which compares the player
 * level with the slot's unlock level from the skill common config. A locked slot hides the icon
 * and leaves the fields set. An unlocked slot shows the icon, fills it from config when the skill
 * is non-null, and calls setNull to blank an empty slot.
 */
using UnityEngine;
class LockIcon
{
    /// <summary>
    /// Wraps the "iconObj" child; its root transform is hidden while the slot is locked.
    /// </summary>
    public SkillIcon skillIcon;
    /// <summary>
    /// Index into the config's p2 array of unlock levels, so it must lie within that array.
    /// </summary>
    public int idx;
    public UILabel lockLv;
    public GameObject lockObj;
    public Transform tf;
    /// <summary>
    /// At most one of skill1 and skill2 is non-null after an update.
    /// </summary>
    public ActiveSkill skill1;
    public PassiveSkill skill2;
    public LockIcon(Transform transform,int sIdx)
    {
        tf = transform;
        idx = sIdx;
        skillIcon = new SkillIcon(transform.Find("iconObj"));
        lockObj = tf.Find("lockObj").gameObject;
        lockLv = TransformUtil.tryGetCompoent<UILabel>(tf, "lockObj/lockLv");
    }

    public void update(ActiveSkill data)
    {
        skill1 = data;
        skill2 = null;
        if (updateLock()) return;
        skillIcon._transform.gameObject.SetActive(true);
        lockObj.SetActive(false);
        if (data != null)
        {
           skillIcon.updateByConfig(data);
        }
        setNull(data == null);
    }
    /// <summary>
    /// Example: with p2[idx] = 10, a level 8 player gets the lock shown and a label starting with
    /// 10, and true is returned. At level 10 or above, nothing changes here.
    /// </summary>
    private bool  updateLock()
    {
        CommonConfig comConfig = GameData.instance.configData.getCommonConfig(CommonConfigType.ConfigType_Skill);
        if (GameData.instance.myPlayer.playerLevel < comConfig.p2[idx])
        {
            skillIcon._transform.gameObject.SetActive(false);
            lockObj.SetActive(true);
            lockLv.text = comConfig.p2[idx] + "级解锁";
            return true;
        }
        return false;
    }
    /// <summary>
    /// Passing true hides the icon, the name and any red point, and disables dragging, so an empty
    /// slot cannot be dragged.
    /// </summary>
    public void setNull(bool state)
    {
        skillIcon._icon.gameObject.SetActive(!state);
        skillIcon._name.gameObject.SetActive(!state);
        if (skillIcon._redPoint)
        {
            skillIcon._redPoint.gameObject.SetActive(!state);
        }
        skillIcon._transform.GetComponent<UIDragDropItem>().enabled = !state;
    }
    public void update(PassiveSkill data)
    {
        skill2 = data;
        skill1 = null;
        if (updateLock()) return;
        
        skillIcon._transform.gameObject.SetActive(true);
       
        lockObj.SetActive(false);
        if (data != null)
        {
            skillIcon.updateByConfig(data);
        }
        setNull(data == null);
    }
}
