// Stand-in for the channel SDK's Unity receiver (FNSdkCallbackUnity): takes the SDK's answers and hands them
// to the game as the game's wiring of it did (ResManager.sdkUpOK, PreLoading.sdkLogined, the player's
// platform account); the game's classes are reached by name, since this project cannot reference the game.
using System;
using System.Reflection;
using UnityEngine;

public class FNSdkCallbackUnity : MonoBehaviour
{
    // sdk初始化状态: 0 初始化中, 1 成功, 2 失败 (无设备, 立即成功)
    public static int initState = 1;

    internal static void onCheckUpdate()
    {
        // 无更新
        object res = instance("ResManager");
        res.GetType().GetMethod("sdkUpOK").Invoke(res, null);
    }

    internal static void onLogin(string account)
    {
        Debug.Log("sdk login ok:" + account);
        gameType("PreLoading").GetField("sdkLogined").SetValue(null, true);
        object gameData = instance("GameData");
        object player = gameData.GetType().GetProperty("myPlayer").GetValue(gameData, null);
        player.GetType().GetField("userName").SetValue(player, account);
        player.GetType().GetField("suid").SetValue(player, account);
    }

    internal static void onPay(string orderId)
    {
        Debug.Log("sdk pay " + orderId + ": unpaid");
    }

    private static object instance(string typeName)
    {
        return gameType(typeName).GetProperty("instance").GetValue(null, null);
    }

    private static Type gameType(string name)
    {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type t = a.GetType(name);
            if (t != null)
            {
                return t;
            }
        }
        return null;
    }
}
