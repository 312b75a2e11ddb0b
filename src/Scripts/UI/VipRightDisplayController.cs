/*
 * Builds the multi-line text of one VIP level's rights by reflecting over VIPRightConfig's public
 * fields. Each field index i is paired with the template at index i. Fields whose value matches
 * the previous level are skipped.
 */
using System;
using UnityEngine;

public class VipRightDisplayController
{
    public VipRightDisplayController()
    {
    }

    public string getDisplayStringByLevel(int level)
    {
        VIPRightConfig configData = GameData.instance.configData.getVipRightConfigBylv(level);
        // The order of the fields must match the template indices, because field i is formatted
        // with template i.
        System.Reflection.FieldInfo[] properties = typeof(VIPRightConfig).GetFields();
        String result = string.Empty;
        for (int i = 0; i < properties.Length; i++)
        {
            // Only rights that differ from the level below are listed.
            if (isPropertyTheSameAsLastLevel(level,i))
                continue;
            if(i == 0)
            {
                // Field 0 is formatted with level - 1, and only above level 1.
                if (level > 1)
                {
                    result += String.Format(GameData.instance.configData.getVipRightTemplateByIndex(i).template, level - 1) + '\n';
                }

            }
            else if (properties[i].Name == "canWipe")
            {
                // canWipe adds its template, without arguments, only when its value is 1.
                if (ConvertTry.toInt32(properties[i].GetValue(configData)) == 1)
                {
                    result += GameData.instance.configData.getVipRightTemplateByIndex(i).template + '\n';
                }
            }
            else if(properties[i].Name == "GoldOutMultipled" || properties[i].Name == "weaponStrengthRateAdd")
            {
                // Integer division by 100, so a value of 250 shows 2.
                result += string.Format(GameData.instance.configData.getVipRightTemplateByIndex(i).template, ConvertTry.toInt32(properties[i].GetValue(configData))/100);
                result += '\n';
            
            }
            else
            {
                result += String.Format(GameData.instance.configData.getVipRightTemplateByIndex(i).template, properties[i].GetValue(configData));
                // The newline is left out only after the last field, and only when that field
                // falls in this branch.
                if (i != properties.Length - 1)
                {
                    result += '\n';
                }
            }
        }

        return result;
    }
    //pass vipLevel of current item
    private bool isPropertyTheSameAsLastLevel(int currnetLevel,int propertyIndex)
    {
        // Levels below 1 never count as unchanged; level 1 is compared with the level 0 config.
        if (currnetLevel < 1)
            return false;
        VIPRightConfig lastLevelConfig = GameData.instance.configData.getVipRightConfigBylv(currnetLevel-1);
        VIPRightConfig currentItemConfig = GameData.instance.configData.getVipRightConfigBylv(currnetLevel);
        System.Reflection.FieldInfo[] properties = typeof(VIPRightConfig).GetFields();
        // Values are compared as strings, so equal text counts as the same right.
        if(properties[propertyIndex].GetValue(lastLevelConfig).ToString() == properties[propertyIndex].GetValue(currentItemConfig).ToString())
        {
            return true;
        }
        return false;
    }
}
