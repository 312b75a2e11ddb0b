/// <summary>
/// Shows one PK player's details through a PKUI.PKPlayerIcon built over the window. The first
/// element of initData picks pkData1 when it is 1 and pkData3 otherwise, and that record's tmpDtaa
/// is displayed.
/// </summary>
public class PKDetailUI : WindowBase
{
    private PKUI.PKPlayerIcon _icon;
    public override void initComponent()
    {
        base.initComponent();
        _icon = new PKUI.PKPlayerIcon(_transform);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        object[] param = initData as object[];
        int stype = (int)param[0];
        PlayerPKData data = stype == 1 ? GameData.instance.myPlayer.pkData1 : GameData.instance.myPlayer.pkData3;
        _icon.updateByData(data.tmpDtaa, stype);
    }
}
