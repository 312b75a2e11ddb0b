/*
 * Pulls nearby fighters on other layers toward this object every frame. For each team whose first
 * action object is on a different layer, every member that has an ActionBase, is not marked
 * ignoreAttract and is within range moves attractspeed units per second toward this object.
 * UIManager's shared scratch transform is used to aim and step; for example, attractspeed 3 at 60
 * frames per second moves about 0.05 units a frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillAttractController : MonoBehaviour
{
    public float range = 6;
    public float attractspeed = 3;
    private Transform _tf;

	// Use this for initialization
	void Start () {
        _tf = transform;
	}
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < DungeonSceneMan.instance.teams.Length; i++)
        {
            IList<GameObject> ary = DungeonSceneMan.instance.teams[i].actions;
            if (ary.Count > 0)
            {
                // Only the first member's layer is compared, so each team counts as wholly hostile
                // or wholly friendly.
                if (ary[0].layer != gameObject.layer)
                {
                    for (int j = 0; j < ary.Count;j++ )
                    {
                        ActionBase actionBase = ary[j].GetComponent<ActionBase>();
                        if(actionBase == null)
                        {
                            continue;
                        }
                        if(actionBase.ignoreAttract)
                        {
                            continue;
                        }
                        if (Vector3.Distance(ary[j].transform.position, _tf.position) <= range)
                        {
                            //方向标准化
                            Transform ftf = UIManager.instance.tmp;
                            ftf.position = ary[j].transform.position;
                            ftf.LookAt(_tf.position);
                            ftf.Translate(Vector3.forward * attractspeed * Time.deltaTime);
                            ary[j].transform.position = ftf.position;
                        }
                    }
                }
            }
        }
	}
}
