/*
 * Points a particle arrow and a rotating UI tip toward the nearest relevant target while no such
 * target is visible on screen. Update waits until the world camera and the fight UI tip exist,
 * then re-evaluates once every 30 frames. In treasure-box mode the target is the nearest box, with
 * config type 3. Otherwise it is the nearest enemy that is not type 4, falling back to the first
 * queued jump point. If nothing qualifies, the nearest active entry of otherObjs is used, unless
 * one of them is already on screen.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Offscreen enemy indicaotr.
/// </summary>
public class OutScreenEnemyIndicator : MonoBehaviour
{
    public GameObject indicatorPrefab;
    private Dictionary<GameObject, GameObject> _indicators = new Dictionary<GameObject, GameObject>();
    private Camera _gameCamera;
    private GameObject _effectObj;
    private ParticleSystem _effect;
    private Transform _goObj;
    private Transform _goIcon;
    private Transform _mTransform;
    /// <summary>
    /// Frame counter used by Update to run the search only once every 30 frames.
    /// </summary>
    private int _frame;
    /// <summary>
    /// Extra targets the arrow may point at; entries that have been destroyed are pruned from the
    /// list while it is searched.
    /// </summary>
    public List<Transform> otherObjs = new List<Transform>();
    private JumpPointController _jumpPoint;
    void Start()
    {
        _mTransform = transform;
        var effectPrefab = ResManager.instance.getRes("IndicatorEffect") as GameObject;
        _effectObj = Instantiate(effectPrefab, _mTransform.position, _mTransform.rotation) as GameObject;
        // The instantiated effect is parented to this object so it follows it, and the arrow is
        // then aimed with LookAt.
        _effectObj.transform.Rotate(-90,0,0);
        _effect = _effectObj.transform.Find("jiantou").particleSystem;
        var parent = _mTransform;

        if (parent != null)
        {
            _effectObj.transform.parent = parent;
        }
        _effect.gameObject.SetActive(false);

    }

    void OnEnable()
    {
    }


    bool checkHasMonInScreen()
    {
        var roleTeams = DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].getAllTransform();
        for(int i = 0; i < roleTeams.Count; i++)
        {
            MonAction ma = roleTeams[i].GetComponent<MonAction>();
            // Units whose config type is 4 are not treated as monsters, so they never count as
            // visible.
            if (ma!=null&&ma.config!=null&&ma.config.type == 4) continue;

            if(isPointInScreen(_gameCamera.WorldToScreenPoint(roleTeams[i].position))){
                return true ;
            }
        }
        return false;
    }
    bool checkHasBoxInScreen()
    {
        var roleTeams = DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].getAllTransform();
        for (int i = 0; i < roleTeams.Count; i++)
        {
            MonAction ma = roleTeams[i].GetComponent<MonAction>();
            if (null==ma) continue;
            // Only units whose config type is 3 count as boxes; units without MonAction are
            // skipped.
            if (isPointInScreen(_gameCamera.WorldToScreenPoint(roleTeams[i].position))&&ma.config.type ==3 )
            {
                return true;
            }
        }
        return false;

    }
    Transform getOhterObjInScreen()
    {
        Transform target = null;
        float fMinDistance = float.MaxValue;
        // Iterating backwards lets RemoveAt drop destroyed entries without skipping the element
        // that shifts into the freed slot.
        for (int i = otherObjs.Count - 1; i >= 0; i--)
        {
            if(otherObjs[i]==null)
            {
                otherObjs.RemoveAt(i);
            }
            else
            {
                if (!otherObjs[i].gameObject.activeSelf) continue;
                if (isPointInScreen(_gameCamera.WorldToScreenPoint(otherObjs[i].position)))
                {
                    // If any active object is already on screen, no indicator is needed, so null
                    // is returned at once.
                    return null;
                }
                var disent = Vector3.Distance(_mTransform.position,otherObjs[i].position);
                // Because of the backwards loop and the use of <=, a tie in distance goes to the
                // entry with the lower index.
                if (disent <= fMinDistance)
                {
                   target = otherObjs[i];
                   fMinDistance = disent;
                }
            }
          
        }
        return target;
    }
    bool isPointInScreen(Vector3 pos)
    {
        // Only x and y are compared with the screen bounds; the z depth returned by
        // WorldToScreenPoint is not checked.
        if (pos.x < 0 || pos.y < 0)
        {
            return false;
        }
        if (pos.x > Screen.width || pos.y > Screen.height)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取离玩家最近的怪物
    /// </summary>
    /// <returns></returns>
    Transform getTheNearestEnemy()
    {
        Transform theTarget = null;
        var roleTeams = DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].getAllTransform();
        for (int i = 0; i < roleTeams.Count; i++)
        {
            // The distance is compared before the type filter. The first unit that is not type 4
            // becomes the target, and each later unit that is closer replaces it.
            if (theTarget == null || Vector3.Distance(_mTransform.position, roleTeams[i].position) < Vector3.Distance(_mTransform.position, theTarget.position))
            {
                MonAction ma = roleTeams[i].GetComponent<MonAction>();
                if (ma != null && ma.config != null && ma.config.type == 4) continue;
                theTarget = roleTeams[i];
            }
        }
        return theTarget;
    }

    /// <summary>
    /// 获取离玩家最近的宝箱
    /// </summary>
    /// <returns></returns>
    Transform getTheNearestBox()
    {
        Transform theTarget = null;
        var roleTeams = DungeonSceneMan.instance.teams[DungeonSceneMan.instance.enemyTeamID].getAllTransform();
        for (int i = 0; i < roleTeams.Count; i++)
        {
            if (theTarget == null || Vector3.Distance(_mTransform.position, roleTeams[i].position) < Vector3.Distance(_mTransform.position, theTarget.position))
            {
                MonAction ma = roleTeams[i].GetComponent<MonAction>();
                if (ma != null && ma.config.type == 3)
                {
                    theTarget = roleTeams[i];
                }
            }
        }
        return theTarget;
    }


    void Update()
    {
        // Lazy setup: each branch returns, so the search only starts on the frame after both the
        // camera and the UI tip are found.
        if (_gameCamera == null)
        {
            _gameCamera = DungeonSceneMan.instance.worldCamera;
            return;
        }
        if (_goObj == null)
        {
            _goObj = DungeonSceneMan.instance.fightUI._tips[4];
            _goIcon = _goObj.Find("goIcon");
            return;
        }
        _frame++;
        // Throttles the target search to one pass per 30 frames, after which the counter is reset.
        if (_frame < 30) return;
        _frame = 0;

        Transform  nearest  = null;
        var shouwEffect = true;
        if (DungeonSceneMan.instance.dungeonControl.isInTreasureBoxMode)
        {
            nearest = getTheNearestBox();
            if (nearest == null || checkHasBoxInScreen())
            {
                shouwEffect = false;
            }
        }
        else
        {
            nearest = getTheNearestEnemy();
            if (nearest == null || checkHasMonInScreen())
            {
               // pointAtJumpPoint plays or hides the effect itself. When it succeeds, the arrow is
               // redirected to the jump point.
               if (!pointAtJumpPoint()) shouwEffect = false;
               else nearest = _jumpPoint.transform;
            }
        }



        //下面逻辑属于最后一个判断
        if (!shouwEffect)
        {
            // Objects in otherObjs are only considered when no box, enemy or jump point is to be
            // shown.
            nearest = getOhterObjInScreen();
            if(nearest!=null)
            {
                shouwEffect = true;
            }
        }

        if(shouwEffect)
        { 
            showEff(nearest);
        }
        else
        {
            hideEffect();
        }
    }

    private void showEff(Transform nearest)
    {
        playEffect();
        _effectObj.transform.LookAt(nearest);
        _goObj.gameObject.SetActive(true);
        // Projects a point one unit ahead of the arrow onto the screen. It is then converted to
        // NGUI pixels under the tip's parent and made relative to the tip, giving the direction
        // the tip should face.
        var uiToPosition = (Vector2)DungeonSceneMan.instance.worldCamera.WorldToScreenPoint(_effectObj.transform.position + _effectObj.transform.forward);

        uiToPosition = NGUIMath.ScreenToPixels(uiToPosition, _goObj.parent.transform);
        uiToPosition.x -= _goObj.localPosition.x;
        uiToPosition.y -= _goObj.localPosition.y;
        var angle = 0f;
        // A zero x would divide by zero in Atan, so a vertical direction is set directly to 90 or
        // -90 degrees.
        if (uiToPosition.x == 0)
        {
            angle = uiToPosition.y > 0 ? 90 : -90;
        }
        else
        {
            // Atan only covers -90 to 90 degrees, so directions with a negative x get 180 added.
            // For example, (-1, 1) gives atan(-1) = -45, and adding 180 gives 135.
            angle = (Mathf.Atan((float)uiToPosition.y / uiToPosition.x)) * (180 / Mathf.PI);
            if (uiToPosition.x < 0 && uiToPosition.y < 0)
                angle += 180;
            else if (uiToPosition.x < 0 && uiToPosition.y > 0)
                angle += 180;
        }
        _goObj.localEulerAngles = new Vector3(0, 0, angle);
        // The icon is counter-rotated so it stays upright while its parent tip rotates.
        _goIcon.localEulerAngles = new Vector3(0, 0, -angle);
    }
    void playEffect()
    {
        _effectObj.SetActive(true);
        if (!_effect.isPlaying)
        {
            _effect.Play();
        }
    }
    void hideEffect()
    {
        _effectObj.SetActive(false);
        _goObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// 如果当前地图怪物已经已经消灭，并且视线内并没有怪物，那么就需要指向下一个可到达的地图
    /// </summary>
    private bool pointAtJumpPoint()
    {
       if(_jumpPoint==null)
        {
          // The first jump point from the queue is cached and reused on later calls once it has
          // been found.
          _jumpPoint =  JumpPointQueue.getFirstJumpPoint();
        }
        if (_jumpPoint!=null)
        {
            playEffect();
            _effectObj.transform.LookAt(_jumpPoint.transform);
            return true;
        }
        else
        {
            hideEffect();
            return false;
        }

    }
}
