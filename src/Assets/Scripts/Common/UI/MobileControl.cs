//调用手机端(Activity)的方法; 没有设备时不做事, 返回默认值
public class MobileControl
{
    public delegate void RecordDelegate(string mes);

    //语音识别结果回调
    public static RecordDelegate recordCallback;

    /// <summary>
    /// Has no body, so every call is ignored.
    /// </summary>
    public static void callCurActivity(string methodName, params string[] args)
    {
    }

    public static T callCurActivity<T>(string methodName, params string[] args)
    {
        if (methodName == "getVersionName" && typeof(T) == typeof(string))
        {
            //没有设备时, 版本号取自程序本身
            return (T)(object)typeof(MobileControl).Assembly.GetName().Version.ToString();
        }
        return default(T);
    }
}
