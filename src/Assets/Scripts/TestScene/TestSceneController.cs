/*
 * When isTesting is set, dispatches enter_dungeon with dungeonID 9999 three seconds after the
 * first Update. It keeps searching for the GameCamera object until found, then holds its distance
 * at cameraHeight with a far clip plane of 50.
 */
using UnityEngine;

public class TestSceneController : MonoBehaviour {
    public bool isTesting = false;
    bool _isTriggered = false;
    GameObject _gameCameraObject;
    GameCameraAction _gca;
    public float cameraHeight = 6;

    void Update()
    {
        if (!isTesting)
        {
            return;
        }
        if (!_isTriggered)
        {
            _isTriggered = true;
            Invoke("testScene", 3);
        }
        if (_gameCameraObject == null || _gca == null)
        {
            _gameCameraObject = GameObject.Find("GameCamera");
            if (_gameCameraObject != null)
            {
                _gca = _gameCameraObject.GetComponent<GameCameraAction>();
            }
        }
        else
        {
            // Reapplies only when the distance differs, so a change made elsewhere is overridden
            // on the next frame.
            if (_gca.Distance != cameraHeight)
            {
                _gca.Distance = cameraHeight;
                _gameCameraObject.GetComponent<Camera>().farClipPlane = 50;
            }
        }
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    void testScene()
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("enter_dungeon", new string[] { "dungeonID", "type" }, 9999, 0));
    }

}
