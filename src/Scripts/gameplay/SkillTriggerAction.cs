/*
 * A delayed trap that fires once. Start hides the object and schedules Init after showDely; Init
 * shows it again, finds the "Center" particle system and sets the deadline delay seconds ahead.
 * doTrigger runs on the first of three events: a member of a team on another layer comes within
 * distance, a collider with an ActionBase on another layer enters the trigger, or the deadline
 * passes. It then plays the center particles with their children and hides the mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

public class SkillTriggerAction : MonoBehaviour
{
    public float showDely = 1.7f;
    public float delay = 10;
    public float distance = 2;
    private ParticleSystem _center;
    private float _endTime;
    private bool _started;
    private MeshRenderer _mrender;

	// Use this for initialization
	void Start () { 
        Invoke("Init",showDely);
        gameObject.SetActive(false);
	}

    [Obfuscation (Exclude = true)]
	void Init () {
        gameObject.SetActive(true);
        _center = transform.FindChild("Center").GetComponent<ParticleSystem>();
        _mrender = gameObject.GetComponent<MeshRenderer>();
        _endTime = Time.time + delay;
	}
	
	// Update is called once per frame
	void Update () {
        // Update and FixedUpdate run only while the object is active, so they start after Init has
        // set _endTime and _center.
        if (_started)
        {
            return;
        }
        for (int j = 0; j < DungeonSceneMan.instance.teams.Length; j++)
        {
            IList<GameObject> ary = DungeonSceneMan.instance.teams[j].actions;
            if (ary.Count > 0)
            {
                if (ary[0].layer != gameObject.layer)
                {
                    for (int i = 0; i < ary.Count; i++)
                    {
                        if (Vector3.Distance(ary[i].transform.position, transform.position) <= distance)
                        {
                            doTrigger();
                            return;
                        }
                    }
                }
            }
        }
	}

    void FixedUpdate()
    {
        if (_started)
        {
            return;
        }
        if (Time.time > _endTime)
        {
            doTrigger();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        Debug.Log("trgger " + col.gameObject.name);
        if (_started)
        {
            return;
        }
        if (col.gameObject.layer != gameObject.layer && col.gameObject.GetComponent<ActionBase>())
        {
            doTrigger();
            
        }
    }

    void doTrigger() 
    {
        _center.Play(true);
        _started = true;
        gameObject.GetComponent<MeshRenderer>().enabled = false;
    }
}
