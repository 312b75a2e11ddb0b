/*
 * Writes one debug log line per frame about the HeroAction or MonAction on the same object. The
 * inspector flags decide which groups go into the line: state, status flags, combat stats or
 * current target.
 */
using UnityEngine;

public class HeroActionDebug : MonoBehaviour
{
       public HeroAction hat;
       public MonAction mat;

       public bool showState = true;
       public bool showState2 = false;
       public bool showAttr = false;
       public bool showTarget = false;

       /// <summary>
       /// A reference set in the inspector is kept. MonAction is looked up only when no HeroAction
       /// is found, so a HeroAction wins when both exist.
       /// </summary>
       void Start()
       {
              if (hat == null)
              {
                     hat = gameObject.GetComponent<HeroAction>();
              }
              if (hat == null && mat == null)
              {
                     mat = gameObject.GetComponent<MonAction>();
              }
       }


       void Update()
       {
              if (hat == null && mat == null) return;
              string log = string.Empty;

              // When both references are set, only the HeroAction is reported.
              if (hat != null)
              {
                     if (showState)
                     {
                            log += " state:" + hat.state;
                     }
                     if (showState2)
                     {
                            log += " isrunning:" + hat.isRunning + " dizzy:" + hat.dizzy + " silence:" + hat.silence + " bufflock:" + hat.buffLocked + " disarm:" + hat.disarm;
                     }
                     if (showAttr)
                     {
                            log += " hp:" + hat.hp + " hpMax:" + hat.hpMax + " att:" + hat.attack + " def:" + hat.defence + " crit:" + hat.critRate + " critHitFactor:" + hat.critHitFactor + " hitAdd:" + hat.hitAddFactor;
                     }
                     if (showTarget)
                     {
                            Transform ttt = hat.getTargetEnemy();
                            log += " target:" + (ttt != null ? ttt.name : "null");
                     }
              }
              else
              {
                     if (showState)
                     {
                            log += " state:" + mat.state + " isrunning:" + mat.isRunning;
                     }
                     if (showState2)
                     {
                            log += " isrunning:" + mat.isRunning + " dizzy:" + mat.dizzy + " silence:" + mat.silence + " bufflock:" + mat.buffLocked + " disarm:" + mat.disarm;
                     }
                     if (showAttr)
                     {
                            log += " hp:" + mat.hp + " hpMax:" + mat.hpMax + " att:" + mat.attack + " def:" + mat.defence + " crit:" + mat.critRate + " critHitFactor:" + mat.critHitFactor + " hitAdd:" + mat.hitAddFactor;
                     }
                     if (showTarget)
                     {
                            Transform ttt = mat.getTargetEnemy();
                            log += " target:" + (ttt != null ? ttt.name : "null");
                     }
              }




              // A line is logged only when some flag added text, and it is prefixed with the id,
              // as in "id:<id> state:<state>". With every flag off, nothing is logged.
              if (log != string.Empty)
              {
                     if (hat != null)
                     {
                            log = "id:" + hat.id + log;
                     }
                     else
                     {
                            log = "id:" + mat.id + log;
                     }
                     Debug.Log(log);
              }
       }

}
