/*
 * Rename window: validates the typed name, then either sends request 104 directly when
 * TeamMesUI.isResetName is set, or asks for confirmation and checks that the bag holds a rename
 * card. The random button fills the input from TeamMesUI.getRandomName.
 */
using UnityEngine;

public class RoleChangeName : WindowBase
{
    /// <summary>
    /// Config ID looked up in the bag by cgNameClick.
    /// </summary>
    public const int card = 60105; 
    private UIInput _nNameInput;
    private UIButton _cNameOKBtn;
    private UIButton _cNameClose;
    private UIButton _rNameBtn;
    public override void initComponent()
    {
        base.initComponent();
        _nNameInput = _transform.Find("nameInput").GetComponent<UIInput>();
        _cNameOKBtn = _transform.Find("cNameOKBtn").GetComponent<UIButton>();
        _cNameClose = _transform.Find("cNameClose").GetComponent<UIButton>();
        _rNameBtn = _transform.Find("rNameBtn").GetComponent<UIButton>();

        EventDelegate.Add(_cNameOKBtn.onClick, btnClickHandler);
        EventDelegate.Add(_cNameClose.onClick, btnClickHandler);
        EventDelegate.Add(_rNameBtn.onClick, btnClickHandler);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
    }

    void btnClickHandler()
    {
        if (UIButton.current == _cNameOKBtn)
        {
            // Rejects empty input and the unchanged placeholder text.
            if (string.IsNullOrEmpty(_nNameInput.value) || _nNameInput.value == _nNameInput.defaultText)
            {
                ToolTipManager.instance.showNormalMes("请输入新名字！");
                return;
            }
            // At most 7 characters: 7 passes, 8 is refused.
            if (_nNameInput.value.Length > 7)
            {
                ToolTipManager.instance.showNormalMes("输入名字超长！");
                return;
            }
            if (TeamMesUI.isResetName)
            {
                NetManager.instance.sendProtoParams((uint)104, _nNameInput.value);
            }
            else
            {
                // Buttons 0 and 1 go to cgNameClick; only result 0 continues.
                MessageBoxManager.instance.addMes("修改名字需要消耗改名道具，确定吗？", cgNameClick, null, new int[] { 0, 1 });
            }
        }
        else if (UIButton.current == _cNameClose)
        {
            // Dispatches "name_change" before closing, although no name was sent.
            MvcEventDispatcher.instance.dispatch(new EventBase("name_change"));
            closeWin();
        }
        else if (UIButton.current == _rNameBtn)
        {
            _nNameInput.value = TeamMesUI.getRandomName();
            
        }
    }
    void cgNameClick(int result, object p1)
    {
        if (result == 0)
        {
            // Requires at least one rename card in the bag; the request is sent with the current
            // input.
            if (GameData.instance.myPlayer.bag.getGoodsDatasByConfigID(card).Length > 0)
            {
                NetManager.instance.sendProtoParams((uint)104, _nNameInput.value);
            }
            else
            {
                MessageBoxManager.instance.addMes("你没有改名卡哦！", null, null, null);
            }
        }
        // Closes the window whatever the result.
        closeWin();
    }

}
