/*
 * Play starts the particle system and its children, if one is attached. When shakeType is above
 * zero, it also shakes the dungeon world camera with the configured duration, power and type.
 */
using UnityEngine;

public class HitAction : MonoBehaviour
{
       public int shakeType = 0;
       public float shakePower = 0;
       public float shakeDuration = 0;

       public int HitType;

       public void Play()
       {
              if(particleSystem != null)
              {
                     particleSystem.Play(true);
              }
              if(shakeType>0)
              {
                     DungeonSceneMan.instance.worldCamera.GetComponent<GameCameraAction>().shake(shakeDuration, shakePower, shakeType);
              }
       }
}
