/*
 * Shows a hit counter that resets after a pause. addHit counts the hit, shows the count and
 * restarts its tween. Update hides the counter and zeroes the count once comboDelay seconds of
 * real time pass with no hit.
 */
using UnityEngine;

public class ComboUI : MonoBehaviour {
	private GameObject _gObj;
	private UILabel count;
    private UITweener _tn;
	public float comboDelay = 2;  //断连击判定时间２秒

	private float lastHitTime;
	private int hitNum = 0;

    //评价对应击杀数
    private string[] commNames = new string[] { "d", "c", "b", "a", "s", "ss" };
    private int[] commNums = new int[] { 20, 40, 60, 80, 100 };
	// Use this for initialization
	void Start () 
	{
        _gObj = gameObject;
		count = transform.Find ("count").gameObject.GetComponent<UILabel>();
        _tn = count.gameObject.GetComponent<UITweener>();
		NGUITools.SetActive (gameObject, false);
	}

	// Update is called once per frame
	void Update () 
	{
		if (Time.realtimeSinceStartup - lastHitTime >= comboDelay) 
		{
            hitNum = 0;
			NGUITools.SetActive (gameObject, false);
		}
	}

	public void addHit ()
	{
		// A hit after the gap starts a new combo at 1. With delay 2 and a hit at 1.0s, a next hit
		// at 2.5s makes 2, while a next hit at 4.0s makes 1.
		if (Time.realtimeSinceStartup - lastHitTime >= comboDelay) 
		{
			hitNum = 0;
		}
        hitNum++;
        lastHitTime = Time.realtimeSinceStartup;
		if (hitNum > 0)
		{
			count.text = hitNum.ToString();
            if (_tn) {
                _tn.resetToPlay();
            }
			NGUITools.SetActive(_gObj, true);
		}
	}


    /// <summary>
    /// Maps a count to a grade: below 20 is d, below 40 is c, and so on; 100 or more falls through
    /// to the extra last name, ss.
    /// </summary>
    private string getNameByNum(int num) {
        int i = 0;
        for (; i < commNums.Length; i++) {
            if (num < commNums[i]) {
                return commNames[i];
            }
        }
        return commNames[i];
    }
	


}
