/*
 * Scales attack by a per-mille factor: 200 and 1500 give 300.
 */
using UnityEngine;

public class SkillEffectAction : MonoBehaviour
{
    public int attack;
    public int powFactor;

    private int _dmg;

    public int Dmg()
    {
        return (int)(attack * powFactor * 0.001f);
    }
}
