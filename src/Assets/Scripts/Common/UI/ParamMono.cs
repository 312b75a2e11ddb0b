/*
 * Attaches p1 and p5 to a GameObject. getParamMono reuses an existing component or adds one, so
 * repeated calls share the same values.
 */
using UnityEngine;

//挂在物体上携带参数
public class ParamMono : MonoBehaviour
{
    public int p1;
    public object p5;

    public static ParamMono getParamMono(GameObject go)
    {
        ParamMono pm = go.GetComponent<ParamMono>();
        if (pm == null)
        {
            pm = go.AddComponent<ParamMono>();
        }
        return pm;
    }
}
