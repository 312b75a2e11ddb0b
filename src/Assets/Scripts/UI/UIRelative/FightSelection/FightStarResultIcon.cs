/*
 * Builds the star panel of a fight result. It wraps each child matched by the "target" prefix in a
 * FightStarResultItem and gives it the lit and unlit sprite names. Stars are graded from a
 * condition table: row 0 holds condition ids and row 1 target values, both indexed by star
 * position. Actual values come from the WinResultProcessor when one is set. Otherwise the target
 * itself is passed as the actual value. forceLightenAll lights every star regardless of
 * conditions.
 */
using System.Collections.Generic; 
using UnityEngine; 

/// <summary>
/// @function:产生评分UI-UIT
/// </summary>
public class FightStarResultIcon  
{ 
    /// <summary>
    /// 获取星级条件类型
    /// </summary>
    public enum StarCondition 
    { 
        WIN_CONDITION   = 1,
        HP_HIGHER_THAN  = 2, 
        TIME_LESS_THAN  = 3, 
    }

    /// <summary>
    /// These names are copied into each item in the constructor, so reassigning them later does not
    /// change existing stars.
    /// </summary>
    public string showSpriteName = "icon_star01"; 
    public string hideSpriteName = "icon_star02";

    WinResultProcessor _winProcessor; 
    Transform _transform;
    List<FightStarResultItem> _stars = new List<FightStarResultItem>(); 

    /// <summary>  
    /// 构造函数------------------------------------------------ 
    /// </summary>  
    public FightStarResultIcon(Transform tf, WinResultProcessor winProcessor)
	{
        this._winProcessor = winProcessor;
        _transform = tf;

        // 获取所有星级  
        Transform[] tars = TransformUtil.getChildsByPreName(tf, "target", 1);
        for (int i = 0; i < tars.Length; i++)
        {
            FightStarResultItem star = new FightStarResultItem(tars[i]);
            star.hideSpriteName = hideSpriteName;
            star.showSpriteName = showSpriteName; 

            _stars.Add(star); 
        }  
    }

    public WinResultProcessor winProcessor 
    { 
        get { return _winProcessor; }
        set { _winProcessor = value; }
    }

    /// <summary>  
    /// 强制提亮所有星级
    /// </summary>
    public void forceLightenAll()
    {
        for (int i = 0; i < _stars.Count; i++)
        {
            _stars[i].lighten(); 
        } 
    }

    /// <summary>  
    /// 根据条件 
    /// </summary> 
    public void updateByConfig(int[][] conditions)   
    {
        for (int i = 0; i < _stars.Count; i++)
        {
            // Row 0 needs at least as many entries as there are stars. Row 1 is read only for the
            // HP and time conditions.
            int condition = conditions[0][i]; 
            switch (condition) 
            {
                case (int)StarCondition.WIN_CONDITION:
                {
                    // 这里永远都会成功
                    _stars[i].updateByConfig(condition, 0, 0);
                }
                break;

                case (int)StarCondition.HP_HIGHER_THAN:
                { 
                    if (_winProcessor != null)
                    {
                        // The HP rate is scaled to a percent and truncated, so 0.857 becomes 85,
                        // which lights the star against a target of 80.
                        _stars[i].updateByConfig(condition, conditions[1][i], (int)(_winProcessor.getHpRemainRate() * 100));
                    }
                    else
                    {
                        // With no processor, actual equals target, and the item's strict
                        // comparison then shows the unlit star.
                        _stars[i].updateByConfig(condition, conditions[1][i], conditions[1][i]);
                    } 
                } 
                break;

                case (int)StarCondition.TIME_LESS_THAN:
                {
                    if (_winProcessor != null)
                    {
                        // 这个值的范围是秒  
                        _stars[i].updateByConfig(condition, conditions[1][i], (int)_winProcessor.time); 
                    }
                    else 
                    { 
                        // Actual equals target here too, so the strict less-than check leaves the
                        // star unlit.
                        _stars[i].updateByConfig(condition, conditions[1][i], conditions[1][i]); 
                    }
                } 
                break;

                default: break;
            }
        } 
    } 
}
