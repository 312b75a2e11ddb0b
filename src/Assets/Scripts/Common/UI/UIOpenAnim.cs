//界面打开方式, 作为层级传给 UIManager.loadWindow
public class UIOpenAnim
{
    //从中间缩放打开, 普通界面层
    public const int SCALE_CENTER = UISortManager.LayerUI;
}
