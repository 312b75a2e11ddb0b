/*
 * Instantiates a loaded resource and returns its ParticleSystem, looking on the root first and
 * then in the children; the caller owns the new object.
 */
using UnityEngine;

//特效
public class EffectMan
{
    //创建一个特效的实例
    public static ParticleSystem getEffect(string resName)
    {
        GameObject go = GameObject.Instantiate(ResManager.instance.getRes(resName) as GameObject) as GameObject;
        ParticleSystem ps = go.GetComponent<ParticleSystem>();
        if (ps == null)
        {
            ps = go.GetComponentInChildren<ParticleSystem>();
        }
        return ps;
    }
}
