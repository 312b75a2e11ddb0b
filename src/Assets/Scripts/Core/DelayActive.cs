using UnityEngine;

public class DelayActive : MonoBehaviour {

	float _end;
	public float delay = 3;
	// Use this for initialization
	void Start () {
		_end = Time.time + delay;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time >= _end)
		{
			gameObject.SetActive(false);
		}
	}

	public void resetDelay(float delay)
	{
		this.delay = delay;
		_end = Time.time + delay;
		gameObject.SetActive(true);
	}
}
