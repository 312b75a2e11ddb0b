/*
 * Runs the main map as a single shared instance that is created on first access. It holds the
 * local player's MapHero, the other players' MapHero entries and the NPC controllers built from
 * the map config. Screen taps become raycasts, and a hit on the ground or on an NPC sends the
 * player there through MapHero.setXY with a callback for arrival. Each move also shows a marker
 * effect and reports the target cell to the server. initMainPlayer must run before any move method
 * or initMapAction, because those read _mainPlayer without a null check. initMapAction then
 * creates the scene objects, the camera follow, the light angle and the NPCs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NpcConfig
{
       public int id;
       public string modle;
       public string cmd;
       public string name;
       /// <summary>
       /// Read as x, y, z. initMainPlayer takes pos[0] and pos[2] of the first entry as the
       /// player's start point on the ground, so that entry needs at least three values.
       /// </summary>
       public float[] pos;
       public float[] euler;
       public float[] scale;
       public string[] dialog;
}


public class MainMapControl
{
       /// <summary>
       /// Holds other players only. addMapHero never adds the local player here, because getMapHero
       /// returns _mainPlayer first for that uid.
       /// </summary>
       private List<MapHero> _mapHeros;
       /// <summary>
       /// Filled by initNPC. Every lookup skips null entries, which Unity reports for destroyed
       /// components.
       /// </summary>
       private List<NPCController> _npcs;
       private MapHero _mainPlayer;

       public MainMapControl()
       {
              _mapHeros = new List<MapHero>();
              _npcs = new List<NPCController>();
       }

       //--------------------------------------------------------------------------

       private static MainMapControl _instance = null;

       /// <summary>
       /// The constructor leaves _mainPlayer null until initMainPlayer runs.
       /// </summary>
       public static MainMapControl instance
       {
              get
              {
                     if (_instance == null)
                     {
                            _instance = new MainMapControl();
                     }
                     return _instance;
              }
       }

       //---------------------------------------------------------------

       public MapHero mainPlayer{get{return _mainPlayer;}}

       /// <summary>
       /// Arrival callback used by autoMoveQuestNpc when isAuto is false.
       /// </summary>
       public SimpleDelegate.ObjDelegate openUIFunc;

       /// <summary>
       /// 默认的相机距离
       /// </summary>
       public float normalCameraDistance {
              get {
                     // Reads the field, not the mainCamera property, so this getter never searches
                     // the scene. It falls back to 10 until the camera has been found and the
                     // player has a scene object.
                     if (_mainCamera != null && _mainPlayer!= null && _mainPlayer.moveAction!=null)
                     {
                            return Vector3.Distance(_mainCamera.transform.position, _mainPlayer.moveAction.transform.position);
                     }
                     return 10.0f;
              }
       }

       private GameCameraAction _mainCamera;

       public GameCameraAction mainCamera
       {
              get
              {
                     if (_mainCamera == null)
                     {
                            // The scene search result is cached, and the scene is searched again
                            // only while the cached value compares as null, for example after the
                            // camera object is destroyed.
                            _mainCamera = GameObject.FindObjectOfType(typeof(GameCameraAction)) as GameCameraAction;
                     }
                     return _mainCamera;
              }
       }

       private DelayActive _posEffect;
       private GameObject _dngPoint;
       /// <summary>
       /// Time before which further taps are ignored.
       /// </summary>
       private float _clickEndTime;
       /// <summary>
       /// The last server cell sent by sendtMovePos. It starts at 0, so a first move that converts
       /// to cell (0,0) is not sent.
       /// </summary>
       private int _lastSendX;
       private int _lastSendY;

       public void Update()
       {
       }

       public void updateClick(Vector2 pos)
       {
              // Throttles taps to one every 0.5 s, even when the ray hits nothing. A tap at 3.0 s
              // sets the limit to 3.5 s, so a tap at 3.2 s is dropped and one at 3.5 s is handled.
              if (Time.time < _clickEndTime)
              {
                     return;
              }
              _clickEndTime = Time.time + 0.5f;
              // The property call fills _mainCamera, which the next line then uses directly.
              if (mainCamera != null)
              {
                     Ray ray = _mainCamera.camera.ScreenPointToRay(pos);
                     RaycastHit hit;
                     // Only the nearest collider within 100000 units counts. A hit that is neither
                     // the ground nor an NPC does nothing.
                     if (Physics.Raycast(ray, out hit, 100000))
                     {
                            // The ground is recognised by the object's name, so a renamed ground
                            // object no longer accepts taps.
                            if (hit.collider.gameObject.name == "mapGround")
                            {
                                   movePlayerTo(hit.point);
                            }
                            else if (hit.collider.gameObject.GetComponent<NPCController>() != null)
                            {
                                   NPCController npc = hit.collider.gameObject.GetComponent<NPCController>();
                                   movePlayerToNpc(npc.config.id);
                            }
                     }
              }
       }

       /// <summary>
       /// Does nothing for an id that initNPC has not created. The player stops 1.8 units short,
       /// and nearedNPC receives the controller on arrival.
       /// </summary>
       public void movePlayerToNpc(int id)
       {
              NPCController npc = getNpc(id);
              if (npc == null)
              {
                     return;
              }

              Vector3 ePos = TransformUtil.getNearMeshPos(npc.transform.position);

              _mainPlayer.setXY(ePos.x, ePos.z, 1.8f, nearedNPC, npc);
              playPosEffect(ePos);
              sendtMovePos(ePos.x, ePos.z);
       }

       /// <summary>
       /// The target passes through TransformUtil.getNearMeshPos, and the adjusted point is used
       /// for the move, the marker and the server report alike.
       /// </summary>
       public void movePlayerTo(Vector3 pos, SimpleDelegate.ObjDelegate stopfunc = null, object info = null, float stopDis = 0.3f)
       {
              Vector3 pos2 = TransformUtil.getNearMeshPos(pos);

              float z = pos2.z;
              float x = pos2.x;
              SimpleDelegate.ObjDelegate stopfunc2 = stopfunc;
              // An arrival callback is picked only when the caller gave none. A target within 3.6
              // units of dngPoint opens the dungeon map on arrival. The distance is in 3D: with
              // dngPoint at (10,0,10) and a target at (12,0,12), the distance is about 2.83, so
              // openDngMap is chosen.
              if (stopfunc == null)
              {
                     GameObject pointobj = getDngPoint();
                     if (pointobj != null && Vector3.Distance(pos2, pointobj.transform.position) < 3.6f)
                     {
                            stopfunc2 = openDngMap;
                     }
              }
              _mainPlayer.setXY(x, z, stopDis, stopfunc2, info);
              playPosEffect(pos2);
              sendtMovePos(x, z);
       }

       /// <summary>
       /// Sends message 524, then hands the dungeon map window to UIUtil.loadUIAfterProto, keyed on
       /// 525.
       /// </summary>
       private void openDngMap(object info)
       {
              NetManager.instance.sendProtoParams(524);

              UIUtil.loadUIAfterProto(525, "pre_ui_dungeon_map", null, null, null, true, true, 0.5f, 3);
       }

       /// <summary>
       /// Cached after the first success. The child is looked up under the root object "changjing",
       /// and if that root is absent this returns null and tries again on the next call.
       /// </summary>
       public GameObject getDngPoint()
       {
              if(_dngPoint == null)
              {
                     GameObject changjingObj = GameObject.Find("/changjing");
                     if (changjingObj != null)
                     {
                            _dngPoint = changjingObj.transform.Find("dngPoint").gameObject;
                     }
              }
              return _dngPoint;
       }


       /// <summary>
       /// pos holds ground x and z, not screen coordinates. Nothing happens until the camera is
       /// found. The callback is the quest dialog when isAuto is true, otherwise openUIFunc, and
       /// the marker is placed at height 0.
       /// </summary>
       public void autoMoveQuestNpc(Vector2 pos, bool isAuto = true, bool isSendProto = false)
       {
              if (mainCamera != null)
              {
                     if (isAuto)
                     {
                            _mainPlayer.setXY(pos.x, pos.y, 1.8f, MainQuestControl.instance.QuestDialogStart, null);
                     }
                     else
                     {
                            if (openUIFunc != null)
                            {
                                   _mainPlayer.setXY(pos.x, pos.y, 1.8f, openUIFunc, null);
                            }
                            else
                            {
                                   _mainPlayer.setXY(pos.x, pos.y, 1.8f, null, null);
                            }
                     }
                     playPosEffect(new Vector3(pos.x, 0, pos.y));
                     sendtMovePos(pos.x,pos.y);
              }
       }

       /// <summary>
       /// Both coordinates are converted with MapProtoHandler.changeToSvrPos before sending. A move
       /// that converts to the same cell as the last one sent makes no request, so two nearby taps
       /// in one cell produce a single message.
       /// </summary>
       private void sendtMovePos(float px, float py)
       {
              int x = MapProtoHandler.changeToSvrPos(px);
              int y = MapProtoHandler.changeToSvrPos(py);
              if (x == _lastSendX && y == _lastSendY)
              {
                     return;
              }
              _lastSendX = x;
              _lastSendY = y;
              NetManager.instance.sendProtoParamsByLoading(804, false, x, y);
       }

       //引导任务时,靠近NPC,打开对话,继续引导任务
       private void nearedNPC(object npc)
       {
              NPCController ctr = npc as NPCController;
              if (npc == null) return;

              // Closes every open window before the NPC dialog opens, and passes the NPC's config
              // id to the dialog.
              if (UIManager.instance.openList.Count > 0)
              {
                     UIManager.instance.closeAllWindow();
              }
              UIManager.instance.loadWindow("pre_ui_npc_dialog_ui", ctr.config.id);
       }

       /// <summary>
       /// Splits on single spaces and acts only on "openui", taking the window name and an optional
       /// argument. "openui bag 2" calls UIUtil.openUI("bag", "2"), and tokens after the third are
       /// ignored. Any exception is logged as a warning, not rethrown.
       /// </summary>
       public static void parseCMD(string cmd)
       {
              try
              {
                     string[] cc = cmd.Split(' ');
                     if (cc.Length <= 0)
                     {
                            return;
                     }
                     switch (cc[0])
                     {
                            case "openui":
                                   if (cc.Length <= 2)
                                   {
                                          UIUtil.openUI(cc[1]);
                                   }
                                   else
                                   {
                                          UIUtil.openUI(cc[1], cc[2]);
                                   }
                                   break;
                     }
              }
              catch (System.Exception e)
              {
                     Debug.LogWarning("cmd error:" + e.Message + " stack:" + e.StackTrace);
              }
       }

       /// <summary>
       /// The marker is instantiated once and then reused: each call moves it and restarts its
       /// delay. If the resource cannot be loaded, the load is tried again on the next call.
       /// </summary>
       private void playPosEffect(Vector3 ePos)
       {
              if (_posEffect == null)
              {
                     GameObject effRes = ResManager.instance.getRes("effect907") as GameObject;
                     if (effRes != null)
                     {
                            GameObject eff = Object.Instantiate(effRes) as GameObject;
                            _posEffect = eff.GetComponent<DelayActive>();
                     }
              }
              if(_posEffect != null)
              {
                     _posEffect.transform.position = ePos;
                     _posEffect.resetDelay(_posEffect.delay);
              }
       }

       /// <summary>
       /// Runs only once, and later calls return at once. The hero gets no scene object here.
       /// initMapAction creates it later.
       /// </summary>
       public void initMainPlayer()
       {
              if (_mainPlayer != null)
              {
                     return;
              }
              PlayerRoleData role = GameData.instance.myPlayer.role;

              // Uses the server id of the first weapon slot, or 0 when that slot is empty. The
              // funnel id and level are 0 when no funnel is equipped.
              int gun1 = role.weapons[0] == null ? 0 : role.weapons[0].serverID;
              int gun2 = role.curFunnel!=null?role.curFunnel.config.id:0;
              int gun2Lv = role.curFunnel!=null?role.curFunnel.lv:0;
              // Falls back to role config 1, so the roleConfig.id read below has a value.
              if(GameData.instance.myPlayer.role.roleConfig == null)
              {
                     GameData.instance.myPlayer.role.roleConfig = GameData.instance.configData.getRole(1);
                     Debug.LogWarning("init role config null");
              }

              NpcConfig posData = GameData.instance.configData.mainMap[0];
              _mainPlayer = new MapHero(GameData.instance.myPlayer.id, GameData.instance.myPlayer.name,
                                              GameData.instance.myPlayer.playerLevel, GameData.instance.myPlayer.vipData.vipLv,
                                              GameData.instance.myPlayer.role.roleConfig.id,
                                              gun1, gun2, posData.pos[0], posData.pos[2], GameData.instance.myPlayer.role.roleTitle,gun2Lv,
                                              GameData.instance.myPlayer.role.currWingId,
                                              GameData.instance.myPlayer.face);
       }

       /// <summary>
       /// For a uid already known, including the local player's, the hero is only snapped to x, y,
       /// and the other arguments are ignored. A new hero gets its scene object at once only when
       /// GameModeController.curState is 3 and no map is loading. Otherwise initMapAction creates
       /// the object later.
       /// </summary>
       public MapHero addMapHero(int uid, string uName,int lv,int vip, int rid, int gun1, int gun2,float x,float y, int gun2Lv, int wingId = 0, int faceId = 0)
       {
              MapHero hero = getMapHero(uid);
              if (hero == null)
              {
                     hero = new MapHero(uid, uName, lv,vip, rid, gun1, gun2, x,y, null, gun2Lv,wingId,faceId);
                     if (GameModeController.curState == 3 && !GameModeController.isLoadingMap)
                     {
                            hero.initAction();
                     }
                     _mapHeros.Add(hero);
              }
              else
              {
                     hero.setPosNow(x, y);
              }

              return hero;
       }

       public void removeMapHero(int uid)
       {
              // Removes the first match only. The break is needed because len is cached and the
              // list shrinks after RemoveAt. An unknown uid changes nothing.
              for (int i = 0, len = _mapHeros.Count; i < len; i++)
              {
                     if (_mapHeros[i].uid == uid)
                     {
                            if(_mapHeros[i].moveAction!=null)
                            {
                                   Object.Destroy(_mapHeros[i].moveAction.gameObject);
                            }

                            _mapHeros.RemoveAt(i);
                            break;
                     }
              }
       }
       



       //地图中的主角和玩家均只用一个Move对象,这里提供这个方法动态创建两个都不存在的情况
       public void initMapAction()
       {
              PlayerRoleData role = GameData.instance.myPlayer.role;

              int gun1 = role.weapons[0] == null ? 0 : role.weapons[0].serverID;
              int gun2 = role.curFunnel != null ? role.curFunnel.config.id : 0;
              int gun2Lv = role.curFunnel != null ? role.curFunnel.lv : 0;
              if (GameData.instance.myPlayer.role.roleConfig == null)
              {
                     GameData.instance.myPlayer.role.roleConfig = GameData.instance.configData.getRole(1);
                     Debug.LogWarning("init role config null");
              }
              // Keeps the player's current position while the rest of its data is refreshed from
              // GameData.
              float x = _mainPlayer.x;
              float y = _mainPlayer.y;
              _mainPlayer.initData(GameData.instance.myPlayer.id, GameData.instance.myPlayer.name,
                    GameData.instance.myPlayer.playerLevel, GameData.instance.myPlayer.vipData.vipLv,
                    GameData.instance.myPlayer.role.roleConfig.id,
                    gun1, gun2, x, y, GameData.instance.myPlayer.role.roleTitle, gun2Lv,
                    GameData.instance.myPlayer.role.currWingId,
                    GameData.instance.myPlayer.face);

              // The main player's uid equals myPlayer.id, so initAction always creates its object.
              // moveAction is therefore set before the camera follows it below.
              _mainPlayer.initAction();

              for (int i = 0, len = _mapHeros.Count; i < len; i++)
              {
                     _mapHeros[i].initAction();
              }

              if (mainCamera != null)
              {
                     _mainCamera.setFollow(_mainPlayer.moveAction.transform);
                     initLight();
              }

              initNPC();
       }

       private void initNPC()
       {
              List<NpcConfig> listNPC = GameData.instance.configData.mainMap;
              // Starts at index 1 because entry 0 holds the player's start point, not an NPC. Ids
              // already present are skipped, so repeated calls add only missing NPCs.
              for(int i=1;i<listNPC.Count;i++)
              {
                     if(getNpc(listNPC[i].id) == null)
                     {
                            GameObject npcObj = new GameObject("npc" + listNPC[i].id);
                            NPCController npc = npcObj.AddComponent<NPCController>();
                            npc.init(listNPC[i]);
                            PlayerDailyTaskData qData = MainQuestControl.instance.getCurTaskByNpc(listNPC[i].id);
                            if (qData != null)
                            {
                                   npc.setTipState(qData.state);
                            }
                            else
                            {
                                   // -1 is the tip state used when no current task belongs to this
                                   // NPC.
                                   npc.setTipState(-1);
                            }
                            _npcs.Add(npc);
                     }
              }
       }

       /// <summary>
       /// 若非主线任务未接,设置为未接                          
       /// </summary>
       public void updateNpcTip()
       {
              // Recomputes every NPC tip the same way initNPC sets it at creation.
              for(int i=0;i<_npcs.Count;i++)
              {
                     if (_npcs[i] == null)
                     {
                            continue;
                     }
                     PlayerDailyTaskData qData = MainQuestControl.instance.getCurTaskByNpc(_npcs[i].config.id);
                     if (qData != null)
                     {
                            _npcs[i].setTipState(qData.state);
                     }
                     else
                     {
                            _npcs[i].setTipState(-1);
                     }
              }              
       }

       /// <summary>
       /// Sets the tip of the first NPC with this id. An unknown id changes nothing.
       /// </summary>
       public void setNpc(int id, int state)
       {
              for (int i = 0; i < _npcs.Count; i++)
              {
                     if (_npcs[i] == null)
                     {
                            continue;
                     }
                     if(_npcs[i].config.id ==id)
                     {
                            _npcs[i].setTipState(state);
                            return;
                     }
              }
       }

       public NPCController getNpc(int id)
       {
              for (int i = 0; i < _npcs.Count; i++)
              {
                     if (_npcs[i] == null)
                     {
                            continue;
                     }
                     if (_npcs[i].config.id == id)
                     {
                            return _npcs[i];
                     }
              }
              return null;
       }

       public MapHero getMapHero(int uid)
       {
              // The local player is checked first because it is not stored in _mapHeros.
              if(_mainPlayer!= null && uid == _mainPlayer.uid)
              {
                     return _mainPlayer;
              }

              for (int i = 0, len = _mapHeros.Count; i < len; i++)
              {
                     if (_mapHeros[i].uid == uid)
                     {
                            return _mapHeros[i];
                     }
              }
              return null;
       }

       /// <summary>
       /// Destroys and forgets other players only. The main player and the NPCs stay.
       /// </summary>
       public void cleanMap()
       {
              for (int i = 0, len = _mapHeros.Count; i < len; i++)
              {
                     if (_mapHeros[i].moveAction != null)
                     {
                            Object.Destroy(_mapHeros[i].moveAction.gameObject);
                     }
              }
              _mapHeros.Clear();
       }
       
       /// <summary>
       /// 让光源的方向一直向着镜头
       /// </summary>
       public void initLight()
       {
              if (mainCamera != null)
              {
                     GameObject light = GameObject.Find("GameController/gameLight").gameObject;
                     Vector3 angle = light.transform.eulerAngles;
                     // Copies only the camera's yaw, so the light keeps its own pitch and roll.
                     angle.y = _mainCamera.transform.eulerAngles.y;
                     light.transform.eulerAngles = angle;
              }
       }
}
