/*
 * Drives one row of a fight star rating. It finds a star sprite and a condition label under the
 * given transform, fills the label from a configured description, and shows the lit or unlit star
 * depending on whether the player's value meets the condition. The owner sets the two sprite-name
 * fields after construction, so they are empty until then.
 */
using UnityEngine;

/// <summary>
/// @function:战斗评分元素对象
/// </summary>
class FightStarResultItem 
{
    public string showSpriteName = string.Empty;
    public string hideSpriteName = string.Empty;

    // UI组件 
    UISprite _star;
    UILabel _content;

    /// <summary>
    /// 构造函数
    /// </summary>
    public FightStarResultItem(Transform tf)
    {
        // The transform needs children named "star" and "target". Otherwise Find returns null and
        // the GetComponent call throws.
        _star = tf.Find("star").GetComponent<UISprite>();
        _content = tf.Find("target").GetComponent<UILabel>();
    }

    void setContentlColor()
    {
        // These are the lit colors. Failed conditions call DisplayUtil.setGrey on the label
        // instead.
        _content.gradientTop = Color.white; 
        _content.gradientBottom = new Color(0.078125f, 0.8353f, 1f);
        _content.effectColor = Color.black;
    }

    public void updateByConfig(int condition, int destValue, int myValue)
    {
        // The description is used as a format string, and destValue fills its {0}. For example, a
        // target of 80 puts 80 into the text.
        _content.text = string.Format(GameData.instance.configData.getGainStarConditionByID(condition).desc, destValue);

        switch (condition)
        {
            // 通关不用判断条件   
            case (int)FightStarResultIcon.StarCondition.WIN_CONDITION:
                {
                    _star.spriteName = showSpriteName; 
                    setContentlColor(); 
                }
                break;

            case (int)FightStarResultIcon.StarCondition.HP_HIGHER_THAN:
                {
                    // The comparison is strict, so a remaining HP of 80 against a target of 80
                    // shows the hidden star.
                    if (myValue > destValue)
                    {
                        lighten(); 
                    }
                    else
                    {
                        _star.spriteName = hideSpriteName;
                        DisplayUtil.setGrey(_content); 
                    }  
                }
                break;

            case (int)FightStarResultIcon.StarCondition.TIME_LESS_THAN:
                {
                    // The comparison is strict, so a time equal to the target fails.
                    if (myValue < destValue) 
                    { 
                        lighten();
                    }
                    else 
                    {
                        _star.spriteName = hideSpriteName;
                        DisplayUtil.setGrey(_content); 
                    } 
                }
                break;

            // An unknown condition id only sets the label text and leaves the star sprite
            // unchanged.
            default: break;
        }
    }

    /// <summary>
    /// 点亮
    /// </summary>
    public void lighten()
    {
        _star.spriteName = showSpriteName; 
        setContentlColor(); 
    }
}
