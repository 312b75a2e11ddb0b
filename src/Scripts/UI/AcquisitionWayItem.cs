/*
 * Finds an icon and three labels by child name under the given transform and keeps them.
 * updateByData changes none of them.
 */
using UnityEngine;

public class AcquisitionWayItem
{
    private Transform _tranform;

    private UISprite _icon;
    private UILabel _chapterText;
    private UILabel _nameText;
    private UILabel _descText;

    public AcquisitionWayItem(Transform tf)
    {
        _tranform = tf;
        _icon = TransformUtil.tryGetCompoent<UISprite>(_tranform, "icon");
        _nameText = TransformUtil.tryGetCompoent<UILabel>(_tranform, "nameTxt");  
        _descText = TransformUtil.tryGetCompoent<UILabel>(_tranform, "descTxt");
        _chapterText = TransformUtil.tryGetCompoent<UILabel>(_tranform, "chapterTxt");
    }

    public void updateByData()
    {

    }
}
