/*
 * Hands its game object back to PoolObjManager five seconds after Start runs.
 */
using UnityEngine;
using System.Reflection;

public class flyBloodAction : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		this.Invoke( "Recycle", 5.0f );	
	}
	
	[Obfuscation(Exclude=true)]
	void Recycle()
	{
		PoolObjManager.recycleGameObj(gameObject);
	}
}
