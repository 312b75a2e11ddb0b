/*
 * Holds integer constants for states such as idle, shooting, casting and dying.
 */
using UnityEngine;

public class HERO_STATE
{
    public const int idle = 1;
    public const int shoot = 3;
    public const int casting = 4;
    public const int die = 5;
    public const int show = 6;
}
