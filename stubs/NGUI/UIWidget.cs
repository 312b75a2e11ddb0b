// Stand-in for NGUI: the drawn elements. UIRect (anything with an alpha), UIWidget (size, depth, color), UILabel
// (text), UISprite (a sprite of an atlas by name), UIAtlas, UIFont. Nothing is drawn: the values are held for the
// game and for the player's screen listing.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform { get { return transform; } }
    // the nearest UIRect above this one
    public UIRect parent { get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent); } }
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100, height = 100, depth;

    public override float alpha { get { return color.a; } set { color.a = value; } }

    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    // the font of every label (set by the game once the font is loaded)
    public static UIFont DefaultFont;

    string _text = "";
    public int fontSize = 16;
    public Color effectColor = Color.black, gradientTop = Color.white, gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public string text { get { return _text; } set { _text = value ?? ""; } }

    // the size the text takes: its longest line and its number of lines, fontSize pixels per character
    public Vector2 printedSize
    {
        get
        {
            string[] lines = _text.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * fontSize, lines.Length * fontSize);
        }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    float _fillAmount = 1f;

    public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

[Serializable]
public class UISpriteData
{
    public string name;
}

public class UIFont : MonoBehaviour { }
