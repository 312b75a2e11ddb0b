/*
 * Holds one player's map data and mirrors it to an optional MoveAction component in the scene.
 * Values live in plain fields. Most property setters push a change to moveAction when it exists,
 * so data can be set before the scene object is created. initAction creates the component from the
 * stored fields, but only for the local player or when GameData.showOther is set, and destroys it
 * otherwise. setXY, setPosNow and moveByXY update the stored x and y, where y is world z, and move
 * the component.
 */
using UnityEngine;

public class MapHero
{
       private int _uid;
       private string _uName;
       private int _uFace;
       private int _lv;
       private int _vip;
       private int _wingId;
       private int _rid;
       private int _gun1;
       private int _gun2;
       private int _gun2Lv;
       private float _x;
       /// <summary>
       /// World z on the ground plane, not height.
       /// </summary>
       private float _y;

       private RoleTitleConfig _title;
       
       /// <summary>
       /// Null until initAction creates it. It is also destroyed by removeMapHero and cleanMap.
       /// </summary>
       public MoveAction moveAction;

       public MapHero(int uid, string uName, int lv, int vip, int rid, int gun1, int gun2,float x, float y, RoleTitleConfig pTitle, int gun2Lv, int wingId, int face)
       {
              initData(uid, uName, lv, vip, rid, gun1, gun2, x, y, pTitle, gun2Lv, wingId,face);
       }

       public int uid {get{return _uid;}set { _uid = value; } }
       public string uName { get { return _uName; } set { _uName = value; if (moveAction != null) moveAction.setName(_uName); } }
       public int uFace { get { return _uFace; } set { _uFace = value; if (moveAction != null) moveAction.setFace(_uFace); } }
       public int lv { get { return _lv; } set { _lv = value; if (moveAction != null) moveAction.lv = value; } }
       /// <summary>
       /// vip and rid are only stored, and an existing scene object keeps the values it was created
       /// with.
       /// </summary>
       public int vip { get { return _vip; } set { _vip = value; } }
       
       public int wingId { get { return _wingId; } set { _wingId = value; if (moveAction!=null) moveAction.wingId = value; } }
       public int rid { get { return _rid; } set { _rid = value; } }
       public int gun1 { get { return _gun1; } set { _gun1 = value; if (moveAction != null) moveAction.setGun1(_gun1); } }
       public int gun2 { get { return _gun2; } set { _gun2 = value; if (moveAction != null) moveAction.setGun2(_gun2); } }
       public int gun2Lv { get { return _gun2Lv; } set { _gun2Lv = value; if (moveAction!=null) moveAction.setGun2Lv(_gun2Lv); } }

       public float y{get{return _y;}}
       public float x { get { return _x; } }

       public RoleTitleConfig title { get { return _title; } set { _title = value;if(moveAction!=null)moveAction.setTitle(value); } }

       /// <summary>
       /// Overwrites the fields only and does not update an existing moveAction. initMapAction
       /// calls it before initAction so that a newly created object uses the fresh values.
       /// </summary>
       public void initData(int uid,string uName,int lv, int vip, int rid, int gun1, int gun2, float x, float y, RoleTitleConfig pTitle, int gun2Lv, int wingId, int face)
       {
              _uid = uid;
              _uName = uName;
              _lv = lv;
              _vip = vip;
              _rid = rid;
              _gun1 = gun1;
              _gun2 = gun2;
              _gun2Lv = gun2Lv;
              _x = x;
              _y = y;
              _title = pTitle;
              _wingId = wingId;
              _uFace = face;
       }

       public void initAction()
       {                     
              // Another player's object exists only while showOther is set. When that flag is off,
              // an existing object is destroyed.
              if (GameData.instance.myPlayer.id == _uid || GameData.instance.showOther)
              {
                     if (moveAction == null)
                     {
                            GameObject obj = new GameObject("Player" + _uid);
                            moveAction = obj.AddComponent<MoveAction>();
                            moveAction.init(_uid,_uName,_lv,_vip,0,_rid, _gun1, _gun2, _x, _y, _gun2Lv, _wingId, _uFace);
                            moveAction.setTitle(_title);
                            moveAction.setLookDetail();
                     }
              }
              else if (moveAction != null)
              {
                     Object.Destroy(moveAction.gameObject);
              }
       }
       
       /// <summary>
       /// Applies a relative step. An input of (0,0) stops joystick control instead of moving.
       /// Starting at (5,5), moveByXY(0.2, -0.1) leaves the stored position at (5.2, 4.9).
       /// </summary>
       public void moveByXY(float x,float y,SimpleDelegate.ObjDelegate func = null,object info = null)
       {
              if (moveAction == null)
                     return; 
              if (x == 0 && y == 0)
              {
                     moveAction.stopJoystickControl();
                     return;
              }
              _x += x;
              _y += y;
              moveAction.TranslatePos(new Vector3(x, 0, y));
       }

       public Vector2 getXY()
       {
              return new Vector2(_x,_y);
       }

       /// <summary>
       /// The stored x and y become the destination at once, not the current position. For the main
       /// player, the find-path tip is shown only when an arrival callback is given.
       /// </summary>
       public void setXY(float x, float y, float stopDis = 0.1f, SimpleDelegate.ObjDelegate func = null, object info = null)
       {
              _x = x;
              _y = y;
              if (moveAction != null)
              {
                     if(this == MainMapControl.instance.mainPlayer)
                     {
                            ToolTipManager.instance.findPathTip.SetActive(func != null);
                     }
                     moveAction.setTargetPos(new Vector3(x, 0, y),stopDis,func,info); 
              }
       }

       /// <summary>
       /// Places the object at ground height 0 at once, with no walking.
       /// </summary>
       public void setPosNow(float x, float y)
       {
              _x = x;
              _y = y;
              if (moveAction != null)
              {
                     moveAction.transform.position = new Vector3(x, 0, y);
              }
       }
}
