/*
 * Flies a skill projectile out and back to its owner. Start flattens the parent's rotation to yaw
 * and takes the owner from the sibling SkillAction. Each frame _fSpeed changes by _fSpeedChange
 * per second. While it is positive, the object moves along the parent's forward and drifts toward
 * the owner; once negative, it lerps home faster as the speed falls. It is destroyed within 0.2 of
 * the owner's point or when there is no owner.
 */
using UnityEngine;

public class SkillCircleRound : MonoBehaviour
{
    public float _fSpeed = 6;
    public float _fSpeedChange = -1f;
    public float _fllowSpeed = 1f;
    public bool _hitTwo = true;


    private SkillAction _skillAction;
    private Transform _tf;
    private Transform _owntf;

	void Start ()
    {
        _tf = transform;
        Vector3 euler = _tf.parent.eulerAngles;
        euler.x = 0;
        euler.z = 0;
        _tf.parent.eulerAngles = euler;
        _skillAction = GetComponent<SkillAction>();    
        if(_skillAction != null && _skillAction.owner != null)
        {
            _owntf = _skillAction.owner.transform;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_owntf == null)
        {
            Debug.LogWarning("skill cricle round own is null");
            Destroy(gameObject);
            return;
        }
        float lastfspeed = _fSpeed;
        _fSpeed += Time.deltaTime * _fSpeedChange;
        // With the defaults 6 and -1, this crossing happens after 6 s; clearing the list lets
        // partCheck hit the same fighters again on the way back.
        if (lastfspeed > 0 && _fSpeed <= 0 && _skillAction != null && _skillAction._hitedObj != null && _hitTwo)
        {
            _skillAction._hitedObj.Clear();//允许对同一个对象进行多次的碰撞伤害检测
        }

        Vector3 centpos = _owntf.position + Vector3.up;
        if (_fSpeed > 0)
        {
            _tf.position += _tf.parent.forward * Time.deltaTime * _fSpeed;
            if (_owntf)
            {
                _tf.position = Vector3.Lerp(_tf.position, centpos, _fllowSpeed * Time.deltaTime);
            }
        }
        else if (_owntf)
        {
            _tf.position = Vector3.Lerp(_tf.position, _owntf.position + Vector3.up, -_fSpeed * Time.deltaTime);
        }
        if (_fSpeed < 0 && Vector3.Distance(centpos, _tf.position) < 0.2f)
        {
            Destroy(gameObject);
        }
	}
}
