/*
 * An NGUI tweener that moves the local position between from and to, offset by beginPos, writing
 * only the axes enabled by updateX and updateY.
 */
using UnityEngine;

//位置Tween, 可只更新x或y(x,y用不同的曲线做出弧线), 位置相对 beginPos
public class CustomTweenPos : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool updateX = true;
    public bool updateY = true;
    public Vector3 beginPos;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Example: beginPos (10,0), from (0,0), to (100,50) and factor 0.5 give (60,25).
        Vector3 v = beginPos + Vector3.Lerp(from, to, factor);
        Vector3 pos = transform.localPosition;
        if (updateX)
        {
            pos.x = v.x;
        }
        if (updateY)
        {
            pos.y = v.y;
        }
        transform.localPosition = pos;
    }
}
