/*
 * Holds the player's VIP state: level, experience, reward flag, total charged, month card data and
 * a list of VipPower entries, each giving free, total and bought uses for one type. Setting vipLv
 * also looks up the matching VIPRightConfig, and reading vipConfig repeats that lookup while it is
 * still null. Count and cost queries search the power list by type, and the cost query also reads
 * that type's template cost table from GameData's config. Month card expiry compares the stored
 * end time with GameData's server clock.
 */
using System;
using System.Collections.Generic;

public class PlayerVipData {
    /// <summary>
    /// vipw等级
    /// </summary>
    private int _vipLv;

    /// <summary>
    ///  顶替等级的权限列表
    /// </summary>
    private VIPRightConfig _vipConfig;
    
    /// <summary>
    /// 当前vip经验
    /// </summary>
    private int _exp;

    /// <summary>
    /// 是否已领取vip奖励
    /// </summary>
    private int _isGot;

    /// <summary>
    /// 充值总额
    /// </summary>
    private int _chargeSum;
	
	/// <summary>
	/// 月卡结束的时间
	/// </summary>
	private int _monthCardEndTime;

    public List<VipPower> power;
    public PlayerVipData()
    {
        this.power = new List<VipPower>();
    }

    public int vipLv
    {
        get { return this._vipLv; }
        // The lookup runs on every assignment, even when the level is unchanged, so the cached
        // config matches the last level set.
        set { this._vipLv = value; this._vipConfig = GameData.instance.configData.getVipRightConfigBylv(this._vipLv); }
    }

    public VIPRightConfig vipConfig 
    {
        get { 
			// Reassigning the current level runs the lookup in the setter; if the config has no
			// entry for that level, null is still returned.
			if(this._vipConfig==null){this.vipLv=this._vipLv;}
			return this._vipConfig; 
		}
        
    }

    public int exp {
        get { return this._exp; }
        set { this._exp = value; }
    }

    public int isGot { get { return this._isGot; } set { this._isGot = value; } }

    public int chargeSum { get { return this._chargeSum; } set { this._chargeSum = value; } }
    /// <summary>
    /// 月卡Id
    /// </summary>
    /// <value></value>
    public int monthCardId {get;set;}
	/// <summary>
	/// 月卡时间结束时间
	/// </summary>
	/// <value></value>
	public DateTime monthCardEndTime {get{	
			// The stored int is converted on each read, and it only changes through
			// setMonthCardDate.
			return DateUtil.ConvertIntDateTime(_monthCardEndTime);
			}
	}
	public int monthCardDayMask {get;set;}

    /// <summary>
    /// Linear search that returns the first entry with a matching type, or null; the count and cost
    /// queries below turn null into 0.
    /// </summary>
    public VipPower getPowerByType(int type)
    {
        for (int i=0;i<this.power.Count;i++)
        {
            if (this.power[i].type == type)
            {
                return this.power[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 获取可购买次数
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int getTotalTime(int type)
    {
        VipPower vp = this.getPowerByType(type);
        if (vp != null)
        {
            return vp.totalNum;
        }
        
        return 0;

    }
    /// <summary>
    /// 可用次数
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int getPowerTime(int type)
    {
        VipPower vp=this.getPowerByType(type);
        if (vp != null)
        {
            return vp.freeNum;
        }        
        return 0;
    }


    /// <summary>
    /// most of free Time
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int getMaxFreeTime(int type)
    {
        // Reads the free-use count from the config template, not from the player's power list.
        VIPRightTemplateConfig vtc = GameData.instance.configData.getVipRightTemplateByIndex(type);
        if (vtc != null)
        {
            return vtc.fCount;
        }
        return 0;
    }

    public int getCostByType(int type)
    {
        VipPower vp = this.getPowerByType(type);
        VIPRightTemplateConfig vtc = GameData.instance.configData.getVipRightTemplateByIndex(type);
        if ( vp != null && vtc != null)
        {
            // The price rises with purchases and stays at the last table entry: with costs [10,
            // 20, 50], buyNum 1 costs 20 and buyNum 5 costs 50.
            if (vp.buyNum >=vtc.cost.Length)
            {
                return vtc.cost[vtc.cost.Length - 1];
            }
            else
            {
                return vtc.cost[vp.buyNum];
            }
        }
        return 0;
    }
	
	public void setMonthCardDate(int dateTime)
	{
		this._monthCardEndTime=dateTime;
	}
	/// <summary>
	/// 月卡是否已结束
	/// </summary>
	/// <returns></returns>
	public bool checkMonthCardTimeOut()
	{
		// TimeSpan.Days keeps only whole days, so a card with 23 hours left gives 0 and already
		// counts as ended.
		if((this.monthCardEndTime-GameData.instance.serverTime).Days<=0)
			{return true;}
		return false;
	}
}
//权限
public class VipPower
{
    public VipPower(int type, int freeNum, int totalNum, int buyNum)
    {
        this.type = type;
        this.freeNum = freeNum;
        this.totalNum = totalNum;
        this.buyNum = buyNum;
    }
    /// <summary>
    /// 权限类型
    /// </summary>
    /// <value></value>
    public int type { get; set; }

    /// <summary>
    /// 免费次数
    /// </summary>
    /// <value></value>
    public int freeNum { get; set; }

    /// <summary>
    /// 总共的次数
    /// </summary>
    /// <value></value>
    public int totalNum { get; set; }
    /// <summary>
    /// 购买次数
    /// </summary>
    /// <value></value>
    public int buyNum { get; set; }
}
