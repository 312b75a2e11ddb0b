/*
 * Keeps the camera trailing a followed transform after each frame's updates, placing it either
 * straight behind the target or above it at a pitch-derived offset, then optionally overlaying a
 * timed shake. Nothing moves until setFollow supplies a target. followActor writes the final
 * placement into _basePosition, which doshake then offsets, so following must run before shaking
 * in each frame.
 */
using UnityEngine;

public class GameCameraAction : MonoBehaviour
{
    Transform actor;

    public float _clearTime = 0.0f;

    Transform _transform;
    public float _clearTotalTime = 3.0f;
    float _clearSpeed = 0.3f;

    Vector3 _startEuler;

    int _state = 0;
    public float Distance = 5;
    Vector3 _basePosition;
    float _shakePower = 0.3f;
    float _shakeEndTime;

    public float _moveSpeed = 1.0f;
    public float _strengSpeed = 1.0f;

    int _shakeType = 0;

    public int _moveType = 0;
    public int posType = 0;
    void Start()
    {
        _transform = transform;
        _startEuler = _transform.eulerAngles;
        // When a child named pPoint exists, its distance from the camera sets Distance and the
        // marker is hidden.
        Transform p = _transform.Find("pPoint");
        if (p != null)
        {
            Distance = Vector3.Distance(_transform.position, p.position);
            p.gameObject.SetActive(false);
        }
    }

    void LateUpdate()
    {
        if (actor == null)
            return;
        followActor();
        if (_state == 1)
        {
            doshake();
        }
    }

    public void setHeight(float height)
    {
        Distance = height;
    }

    public void setFollow(Transform flower)
    {
        actor = flower;
    }


    void doshake()
    {

        if (_shakeType == 1)
        {
            // Type 1 bobs vertically on a fast sine; any other type jitters randomly, with
            // vertical range over three times the horizontal, both scaled by _shakePower.
            transform.position = _basePosition + _shakePower * Mathf.Sin(Time.time * 100) * Vector3.up;
        }
        else
        {
            transform.position = _basePosition + _shakePower * new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(-1.0f, 1.0f), 0);
        }
        if (Time.time > _shakeEndTime)
        {
            _state = 0;
        }
    }

    public void shake(float duration = 0.5f, float shakePower = 0.3f, int shakeType = 1)
    {
        _state = 1;
        _shakePower = shakePower;
        _shakeType = shakeType;
        _shakeEndTime = Time.time + duration;
    }
    void followActor()
    {
        if (actor == null)
            return;

        float x = actor.position.x;
        float z = actor.position.z;

        // Only the x and z used by the pitched placement are clamped to ±23; posType 1 still
        // follows the raw position.
        if (GameSetting.instance.cameraLimited)
        {
            x = Mathf.Clamp(actor.position.x, -23f, 23f);
            z = Mathf.Clamp(actor.position.z, -23f, 23f);
        }

        Vector3 target;

        Vector3 current = _transform.position;

        if (posType == 1)
        {
            // Puts the camera on the actor, then steps it Distance back along its own facing.
            _transform.position = actor.position;
            _transform.Translate(0, 0, -Distance);
            target = _transform.position;
        }
        else
        {
            // t is the horizontal offset that keeps the target in view at the camera's pitch from
            // Distance above; at 45° pitch t equals Distance, and direction 0 places the camera t
            // behind along z.
            float t = Distance / Mathf.Tan(Mathf.Deg2Rad * _transform.eulerAngles.x);
            float q = 90 * Mathf.Deg2Rad * DungeonSceneMan.instance.currentCameraDirection;

            target = new Vector3(x - t * Mathf.Sin(q), actor.position.y + Distance, z - t * Mathf.Cos(q));
        }

        // Type 0 snaps to the target; types 1 and 2 ease toward it at speeds scaled by frame time.
        if (_moveType == 1)
        {
            target = NGUIMath.SpringLerp(current, target, _strengSpeed, Time.deltaTime);

        }
        else if (_moveType == 2)
        {
            target = Vector3.Slerp(current, target, _moveSpeed * Time.deltaTime);
        }

        _transform.position = target;
        _basePosition = _transform.position;
    }


    void clearAct()
    {
        _clearTime += Time.deltaTime;
        // Eases toward a point 5 ahead of and 2 above the actor while facing it, resetting the
        // timer after _clearTotalTime.
        Vector3 targetPost = actor.position;
        targetPost = targetPost + actor.forward * 5 + actor.up * 2;

        Vector3 h = new Vector3(actor.position.x - 0.7f, actor.position.y + 3.4f, actor.position.z + 4.7f);
        _transform.position = Vector3.Lerp(_transform.position, targetPost, _clearSpeed * Time.deltaTime);
        _basePosition = _transform.position;

        _transform.LookAt(actor.position);

        if (_clearTime > _clearTotalTime)
        {
            _clearTime = 0.0f;
        }
    }
}
