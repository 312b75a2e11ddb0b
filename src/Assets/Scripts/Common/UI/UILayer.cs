//界面层级
public class UILayer
{
    public static class WindowLayer
    {
        /// <summary>
        /// Same value as UISortManager.LayerUITop, so both stay in step.
        /// </summary>
        public const int Top = UISortManager.LayerUITop;
    }
}
