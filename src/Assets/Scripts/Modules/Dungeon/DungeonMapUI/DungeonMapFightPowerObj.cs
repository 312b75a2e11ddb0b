/*
 * Shows how the player's fight power compares with a dungeon's recommended power. The ratio of the
 * two picks one of four difficulty tiers. The tier sets the bar sprite, the difficulty label's
 * text, and one colour shared by that label and the player's own number. The constructor looks up
 * the child widgets by name, so updateData can only run after it.
 */
using UnityEngine;

/// <summary>
/// 战力对比条组件
/// </summary>
public class DungeonMapFightPowerObj
{
    private const string BAR_SPRITE_NAME_PRE = "pic_guankanandu0"; // sp

    private UIProgressBar _bar;
    private UISprite _barSp;
    private UILabel _diffText;      // nandu

    private UILabel _myFightPowerText;
    private UILabel _recommendFightPowerText;

    /// <summary>
    /// The thresholds are scanned in order, and the first one the ratio exceeds gives the tier
    /// index. For example, a ratio of 0.9 is above 0.85 and gives index 0 (容易), while 0.6 passes
    /// 0.85 and 0.7 but exceeds 0.5 and gives index 2.
    /// </summary>
    private readonly float[] DIFF_RATE = new float[] { 0.85f, 0.7f, 0.5f, 0 };

    // NOTE: 严格按照设计图显示文字，请勿更改
    public readonly string[] DIFFICULTY_NAMES = new string[] { "容易", "略难", "凶险", "极度凶险" };
    /// <summary>
    /// These colours are matched to DIFFICULTY_NAMES and the bar sprites by the same tier index.
    /// </summary>
    private Color[] COLORS = new Color[] { Color.green, Color.yellow, new Color(0.976f, 0.914f, 0.234f), Color.red };

    public DungeonMapFightPowerObj(Transform tf)
    {
        _bar = tf.Find("bar").GetComponent<UIProgressBar>();
        _barSp = tf.Find("bar").GetComponent<UISprite>();
        _diffText = tf.Find("DiffText").GetComponent<UILabel>();

        _myFightPowerText = tf.Find("myFightPower").GetComponent<UILabel>();
        _recommendFightPowerText = tf.Find("recommandFightPower").GetComponent<UILabel>();
    }

    public void updateData(int recommendFightPower)
    {
        // The ratio is divided in floating point. For example, 7000 / 10000 = 0.7, which is not
        // above 0.7, so it falls to the 0.5 threshold and gives tier 2.
        float ratio = (float)GameData.instance.myPlayer.role.fightPow / (float)recommendFightPower;
        // Bar sprite suffixes are numbered from 1, so tier index 0 selects the sprite ending in 1.
        _barSp.spriteName = BAR_SPRITE_NAME_PRE + (getIndexByPercentage(ratio) + 1);
        _diffText.text = getNameByPercentage(ratio);
        Color col = COLORS[getIndexByPercentage(ratio)];
        _diffText.color = col;

        _myFightPowerText.text = GameData.instance.myPlayer.role.fightPow.ToString();
        _myFightPowerText.color = col;
        _recommendFightPowerText.text = recommendFightPower.ToString() + "  推荐战力";
    }

    /// <summary>
    /// 根据百分比给出难度
    /// </summary>
    /// <returns></returns>
    private string getNameByPercentage(float percentage)
    {
        int index = getIndexByPercentage(percentage);
        return DIFFICULTY_NAMES[index];
    }

    private int getIndexByPercentage(float percentage)
    {
        int index = 0;
        for (int i = 0; i < DIFF_RATE.Length; i++)
        {
            if (percentage > DIFF_RATE[i])
            {
                index = i;
                break;
            }
        }

        return index;
    }
}
