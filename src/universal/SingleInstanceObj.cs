using UnityEngine;

public class SingleInstanceObj : MonoBehaviour 
{
	void Awake()
	{
		DontDestroyOnLoad( gameObject ) ;
	}

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
		NetManager.instance.update();
		ResManager.instance.update();
	}
}
