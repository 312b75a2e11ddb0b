// Stand-in for the channel SDK (FNSdk): no channel and no device. Its sign-in answers "signed in" for the
// account named by the environment variable GAME_ACCOUNT (default "player1"); its update check answers
// "no update"; its pay always answers unpaid. Each answer goes through FNSdkCallbackUnity, as the SDK's do.
using System;
using UnityEngine;

public class FNSdk
{
    private static FNSdk _instance;

    public static FNSdk Instance()
    {
        if (_instance == null)
        {
            _instance = new FNSdk();
        }
        return _instance;
    }

    public void CheckUpdate()
    {
        FNSdkCallbackUnity.onCheckUpdate();
    }

    public void Login()
    {
        string account = Environment.GetEnvironmentVariable("GAME_ACCOUNT");
        FNSdkCallbackUnity.onLogin(string.IsNullOrEmpty(account) ? "player1" : account);
    }

    // 渠道数据统计
    public void LogSelectServer(string type, string userName, string svrId)
    {
        Debug.Log("sdk log select server:" + userName + " svr:" + svrId);
    }

    public void LogCreateRole(string suid, string userName, string svrId, string svrName)
    {
        Debug.Log("sdk log create role:" + userName + " svr:" + svrName);
    }

    public void pay(string name, string desc, string cost, string count, int rate, string productId, string coinName,
        string svrId, string userName, string suid, string type, string orderId)
    {
        FNSdkCallbackUnity.onPay(orderId);
    }
}
