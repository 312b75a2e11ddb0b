/*
 * Greys a sprite by tinting it gray (white restores it) and greys a label's gradient ends.
 */
using UnityEngine;

public class DisplayUtil
{
    public static void setGreyFilter(UISprite sprite, bool isGrey)
    {
        sprite.color = isGrey ? Color.gray : Color.white;
    }

    public static void setGrey(UILabel label)
    {
        label.gradientTop = Color.gray;
        label.gradientBottom = Color.gray;
    }
}
