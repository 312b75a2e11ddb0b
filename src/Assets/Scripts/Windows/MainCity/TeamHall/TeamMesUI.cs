/*
 * Runs a player profile window that switches between an info panel and a portrait picker.
 * initComponent must run first: it caches the child widgets, detaches the template portrait item,
 * routes all eight buttons to one handler and subscribes to the name and icon change events.
 * updateByModle fills the labels from GameData and rebuilds both portrait grids, one from the
 * portrait config table and one from the player's heroes. A rename or portrait choice is only sent
 * as a network request (104 or 135), and the labels are redrawn when the matching change event is
 * dispatched.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TeamMesUI : WindowBase
{
    /// <summary>
    /// Config ID of the rename item; cgNameClick sends a paid rename only if the bag holds at least
    /// one goods entry with this ID.
    /// </summary>
    public const int card = 60105;


    private int _angleValue;
    private float _opticAngle;

    #region UI define
    private UISprite _icon;
    private UILabel _name;
    private UIButton _cgNameBtn;
    private UILabel _lv;
    private UILabel _exp;
    private UILabel _id;
    private UILabel _limitLv;
    private UILabel _unionName;
    private UILabel _unionID;
    private UIButton _quitUnionBtn;
    private UIButton _cgHeadBtn;

    private GameObject _cgNameObj;
    private UIInput _nNameInput;
    private UIButton _randomBtn;
    private UIButton _okBtn;
    private UIButton _cancleBtn;
    private UIButton _settingBtn;
    private Transform _mes;

    private Transform _cgHeadObj;
    private UIButton _returnBtn;
    private UIGrid _baseHeads;
    private UIGrid _specialHeads;
    private GameObject _headItem;

    /// <summary>
    /// Checked in the OK branch of btnHandler: when true, the rename request goes out at once with
    /// no item prompt and no bag check.
    /// </summary>
    public static bool isResetName;//是否重生改名，active为true时下次可以无限改名，false为1次改名
    #endregion
    public override void initComponent()
    {
        base.initComponent();
        _cgNameObj = _transform.Find("cgNameObj").gameObject;
        _okBtn = _transform.Find("cgNameObj/okBtn").GetComponent<UIButton>();
        _nNameInput = _transform.Find("cgNameObj/nNameInput").GetComponent<UIInput>();
        _cancleBtn = _transform.Find("cgNameObj/cancleBtn").GetComponent<UIButton>();
        _randomBtn = _transform.Find("cgNameObj/randomBtn").GetComponent<UIButton>();
        _mes = _transform.Find("Mes");
        _id = _mes.Find("id").GetComponent<UILabel>();
        _icon = _mes.Find("icon").GetComponent<UISprite>();
        _cgHeadBtn = _mes.Find("cgHeadBtn").GetComponent<UIButton>();
        _quitUnionBtn = _mes.Find("quitUnionBtn").GetComponent<UIButton>();
        _unionName = _mes.Find("unionName").GetComponent<UILabel>();
        _limitLv = _mes.Find("limitLv").GetComponent<UILabel>();
        _exp = _mes.Find("exp").GetComponent<UILabel>();
        _name = _mes.Find("name").GetComponent<UILabel>();
        _cgNameBtn = _mes.Find("cgNameBtn").GetComponent<UIButton>();
        _lv = _mes.Find("lv").GetComponent<UILabel>();
        _unionID = _mes.Find("unionID").GetComponent<UILabel>();
        _settingBtn = _mes.Find("settingBtn").GetComponent<UIButton>();

        _cgHeadObj = _transform.Find("cgHeadObj");
        _returnBtn = _cgHeadObj.Find("returnBtn").GetComponent<UIButton>();
        _baseHeads = _cgHeadObj.Find("basic/baseItems").GetComponent<UIGrid>();
        _specialHeads = _cgHeadObj.Find("special/specialItems").GetComponent<UIGrid>();
        // The template is moved under the window root so that destroyAllChild on the base grid
        // cannot delete it, and it is hidden so only its clones show.
        _headItem = _baseHeads.transform.Find("head").gameObject;
        _headItem.transform.parent = _transform;
        _headItem.SetActive(false);

        // Every button shares btnHandler, which tells them apart by comparing UIButton.current.
        EventDelegate.Add(_cgNameBtn.onClick, btnHandler);
        EventDelegate.Add(_quitUnionBtn.onClick, btnHandler);
        EventDelegate.Add(_randomBtn.onClick, btnHandler);
        EventDelegate.Add(_okBtn.onClick, btnHandler);
        EventDelegate.Add(_cancleBtn.onClick, btnHandler);
        EventDelegate.Add(_settingBtn.onClick, btnHandler);
        EventDelegate.Add(_cgHeadBtn.onClick, btnHandler);
        EventDelegate.Add(_returnBtn.onClick, btnHandler);

        MvcEventDispatcher.instance.addEventListener("name_change", updatePlayerMes, false);
        MvcEventDispatcher.instance.addEventListener("player_icon_change", updatePlayerIcon, false);
    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // Each refresh shows the info panel again and closes the rename box.
        changeView(true);
        NGUITools.SetActive(_cgNameObj, false);
        HeroData hd = GameData.instance.myPlayer.curFightHero;
        _name.text = GameData.instance.myPlayer.name;

        //更新玩家头像ICON 查表设置玩家头像
        IconMananger.instance.updatePlayerFaceIcon(_icon, GameData.instance.myPlayer.role.roleConfig.id);

        InitialUserMsg();
        //更新武将头像
        InitialNormalHead();//普通头像
        InitialSpecialHead();//特殊头像
    }

    private void updatePlayerMes(object p1 = null)
    {
         _name.text = GameData.instance.myPlayer.name;
    }

    /// <summary>
    /// 改变了玩家头像
    /// </summary>
    private void updatePlayerIcon(EventBase e)
    {
        changeView(true);
        IconMananger.instance.updatePlayerFaceIcon(_icon, GameData.instance.myPlayer.role.roleConfig.id);
    }  

    #region 添加头像

    /// <summary>
    /// 创建普通头像
    /// </summary>
    private void InitialNormalHead()
    {
        // The grid is cleared first so repeated refreshes don't stack duplicate heads;
        // repositionNow then has the grid lay out the new children.
        TransformUtil.destroyAllChild(_baseHeads.transform);

        PlayerHeadConfig[] itemArray = GameData.instance.configData.getAllPlayerHead();
        for (int i = 0; i < itemArray.Length; i++)
        {
            CreateHead(_baseHeads.gameObject, itemArray[i].head);
        }

        _baseHeads.repositionNow = true;
    }

    /// <summary>
    /// 创建英雄头像
    /// </summary>
    private void InitialSpecialHead()
    {
        TransformUtil.destroyAllChild(_specialHeads.transform);

        List<HeroData> specialHeads = GameData.instance.myPlayer.getAllHeros();
        for (int i = 0; i < specialHeads.Count; i++)
        {
            // Hero portraits use each hero's config icon ID, so two heroes that share an icon give
            // two identical entries.
            CreateHead(_specialHeads.gameObject, specialHeads[i].config.icon);
        }
        _specialHeads.repositionNow = true;
    }

    /// <summary>
    /// 创建头像
    /// </summary>
    private void CreateHead(GameObject parent, int heroIcon)
    {
        GameObject itemObj = NGUITools.AddChild(parent, _headItem);
        // The icon ID is kept as the object name because changeSpecialHead parses it back with
        // Convert.ToInt32, so the name must stay purely numeric.
        itemObj.name = heroIcon.ToString();
        itemObj.SetActive(true);
        EventDelegate.Add(itemObj.GetComponent<UIButton>().onClick, changeSpecialHead);

        HeroIcon hi = new HeroIcon(itemObj.transform);
        // Icon setup is skipped when the clone has no icon sprite, and the head still appears as a
        // clickable button.
        if (hi._heroIcon != null)
        {
            IconMananger.instance.updatePlayerFaceIcon(hi._heroIcon, heroIcon);
        }
    }

    /// <summary>
    /// Holds the chosen icon between the click and the confirm callback, since the message box
    /// passes no selection along.
    /// </summary>
    public static int curFace = 0;

    /// <summary>
    /// 更换头像
    /// </summary>
    public void changeSpecialHead()
    {
        curFace = Convert.ToInt32(UIButton.current.name);
        // requestChangeFace sends only when the box reports result 0.
        MessageBoxManager.instance.addMes("确定更换该头像吗？", requestChangeFace, null, new int[] { 0, 1 });
    }

    private void requestChangeFace(int result, object p1)
    {
        if (result == 0)
        {
            // The shown icon is not changed here; updatePlayerIcon redraws it when
            // player_icon_change is dispatched.
            NetManager.instance.sendProtoParams(135u, new object[] { curFace });
        }
    }

    #endregion

    private void InitialUserMsg()
    {
        int toLv = 0;
        // Experience is shown against the next level's requirement, capped at the maximum: with a
        // cap of 50, a level 12 player sees level 13's upExp, while a level 50 player sees level
        // 50's own upExp.
        if (GameData.instance.myPlayer.playerLevel >= GameData.instance.configData.getMaxUserLv())
        {
            toLv = GameData.instance.configData.getMaxUserLv();
        }
        else
        {
            toLv = GameData.instance.myPlayer.playerLevel + 1;
        }
        UserLvConfig csUserLv = GameData.instance.configData.getUserLv(GameData.instance.myPlayer.playerLevel);
        UserLvConfig toUserLv = GameData.instance.configData.getUserLv(toLv);

        _lv.text = string.Empty + csUserLv.lv;
        _exp.text = GameData.instance.myPlayer.exp + " / " + toUserLv.upExp;
        _id.text = string.Empty + GameData.instance.myPlayer.id;
        // The hero level cap is read from the current level's config row.
        _limitLv.text = string.Empty + GameData.instance.configData.getUserLv(csUserLv.lv).maxHeroLv;
        // The union fields are set to fixed text rather than read from player data.
        _unionName.text = "无";
        _unionID.text = "0";
    }

    public void showRename(bool state)
    {
        // The full refresh closes the rename box, so the requested state has to be applied after
        // it.
        updateByModle(null);
        NGUITools.SetActive(_cgNameObj, state);
    }

    private void btnHandler()
    {
        if (UIButton.current == _cgNameBtn)
        {
            NGUITools.SetActive(_cgNameObj, true);
        }
        else if (UIButton.current == _quitUnionBtn)//退出公会
        {
            MessageBoxManager.instance.addMes("退出公会后，在24小时内无法进入公会，确定要退出公会吗？", quitUnionClick, null, new int[] { 0, 1 });
        }
        else if (UIButton.current == _randomBtn)
        {
            _nNameInput.value = getRandomName();
        }
        else if (UIButton.current == _okBtn)
        {
            // An input still showing its default prompt counts as empty.
            if (string.IsNullOrEmpty(_nNameInput.value) || _nNameInput.value == _nNameInput.defaultText)
            {
                ToolTipManager.instance.showNormalMes("请输入新名字！");
            }
            else if (_nNameInput.value.Length > 7)
            {
                ToolTipManager.instance.showNormalMes("输入名字超长！");
            }
            else if (isResetName)
            {
                NetManager.instance.sendProtoParams(104u, new object[] { _nNameInput.value });
            }
            else{
                    // This path sends nothing itself; cgNameClick checks for the rename item
                    // before sending.
                    MessageBoxManager.instance.addMes("修改名字需要消耗改名道具，确定吗？", cgNameClick, null, new int[] { 0, 1 });
            }
        }
        else if (UIButton.current == _cancleBtn)
        {
            NGUITools.SetActive(_cgNameObj, false);
        }
        else if (UIButton.current == _settingBtn)
        {
            UIManager.instance.loadWindow("pre_ui_setting");
        }
        else if (UIButton.current == _cgHeadBtn)
        {
            // The info and picker panels are shown one at a time, so this hides the info panel.
            changeView(false);
        }
        else if (UIButton.current == _returnBtn)
        {
            changeView(true);
        }
    }

    /// <summary>
    /// 切换视图
    /// </summary>
    public void changeView(bool state)
    {
        _mes.gameObject.SetActive(state);
        _cgHeadObj.gameObject.SetActive(!state);
    }

    /// <summary>
    /// Get Random Name
    /// </summary>
    public static string getRandomName()
    {
        // The name joins random parts drawn from common config rows 1 and 9 and is cut to 6
        // characters: if the rows gave a 4-character and a 3-character part, the 7-character
        // result becomes 6.
        string name = getCommRandomName(1) + getCommRandomName(9);
        if (name.Length > 6) name = name.Substring(0, 6);
        return name;
    }

    private static string getCommRandomName(int id)
    {
        CommonConfig nameC = GameData.instance.configData.getCommonConfig(id);
        // p4 is a comma-separated pool of fragments; one fragment is picked at random on each pass
        // of the loop below, and the same fragment can be picked twice.
        string[] aa = nameC.p4.Split(',');

        // p2 holds the bounds for how many fragments are drawn; if the drawn count is zero or
        // less, the loop never runs and the result is empty.
        int cc = CollectionUtil.randomRange(nameC.p2[0], nameC.p2[1]);
        string name = string.Empty;
        for (; cc > 0; cc--)
        {
            name += CollectionUtil.getRandomItem<string>(aa);
        }
        return name;
    }

    private void quitUnionClick(int result, object p1)
    {
    }

    private void cgNameClick(int result, object p1)
    {
        if (result == 0)
        {
            // Only the presence of the item is checked before the request is sent; the request
            // passes no item ID or count.
            if (GameData.instance.myPlayer.bag.getGoodsDatasByConfigID(card).Length > 0)
            {
                NetManager.instance.sendProtoParams(104u, new object[] { _nNameInput.value });
            }
            else
            {
                // The player is told about the missing item, and the rename box stays open with
                // the typed name.
                MessageBoxManager.instance.addMes("你没有改名卡哦！");
            }
        }
    }
}
