/*
 * Places the "ScanRangeEffect" particle prefab under this object, plays it and sets its start size
 * to twice the ActionBase scanRange, so the effect's diameter matches the scan radius.
 */
using UnityEngine;

public class EnemyScanRangeIndicator : MonoBehaviour
{
    private ParticleSystem _effect;
	// Use this for initialization
    private void Start()
    {
        GameObject particleGO = ResManager.instance.getRes("ScanRangeEffect") as GameObject;
        GameObject ps = Instantiate(particleGO) as GameObject;
        ps.transform.rotation=Quaternion.Euler(-90,0,0);
        ps.transform.parent = transform;
        _effect = ps.GetComponent<ParticleSystem>();

        if (_effect != null)
        {
            _effect.Play();
        }

        ActionBase action = transform.GetComponent<ActionBase>();
        _effect.startSize = action.scanRange * 2;

        // Zeroing the local position after parenting centres the effect on this object.
        _effect.transform.localPosition = Vector3.zero;
    }
}
