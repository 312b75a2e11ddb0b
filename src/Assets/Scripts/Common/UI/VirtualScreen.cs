/*
 * Shared screen size: 640 units tall, with the width following the real aspect ratio.
 */
using UnityEngine;

//按设计分辨率的高度换算虚拟屏幕大小
public class VirtualScreen
{
    public const float VIRTUAL_HEIGHT = 640f;

    private static VirtualScreen _instance;
    public static VirtualScreen instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VirtualScreen();
            }
            return _instance;
        }
    }

    public float width;
    public float height;

    public void ComputeScreen()
    {
        height = VIRTUAL_HEIGHT;
        // Example: 1920x1080 gives width 1920*640/1080 ≈ 1137.8; both fields stay 0 until this
        // runs.
        width = Screen.width * VIRTUAL_HEIGHT / Screen.height;
    }
}
