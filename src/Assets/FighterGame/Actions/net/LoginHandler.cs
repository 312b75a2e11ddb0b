
/// <summary>
/// Holds static handlers for server messages. loginOK stores the reply's uid in GameData. otherSay
/// forwards the whole message as an "other_say" event. waringPass writes text into the UILabel on
/// the scene object named "mes".
/// </summary>
public class LoginHandler
{

    public LoginHandler()
    {
    }

    public static void regist()
    {
		
		
		
    }

    static void loginOK(DynamicObj obj)
    {
        UnityEngine.Debug.Log("login ok" + obj.ToString());
        uint uid = System.Convert.ToUInt32(obj["uid"]);
        UnityEngine.Debug.Log(uid);
        UnityEngine.Debug.Log(GameData.instance.uid);
        // The uid is overwritten with the server's value even when that value is 0.
        GameData.instance.uid = uid;
        UnityEngine.Debug.Log("b2");
        if (GameData.instance.uid != 0)
        {
            UnityEngine.Debug.Log("b3");
        }
    }

    static void otherSay(DynamicObj obj)
    {
        MvcEventDispatcher.instance.dispatch(new EventSimpleParam("other_say", obj));
    }

    static void waringPass(DynamicObj obj)
    {
        UnityEngine.GameObject s = UnityEngine.GameObject.Find("mes");
        s.GetComponent<UILabel>().text = "密码错误!";
    }
}
