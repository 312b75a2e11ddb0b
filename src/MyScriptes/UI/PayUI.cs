/*
 * Runs a two-tab purchase window. Tab 0 fills a scrollable grid with diamond packs cloned from a
 * hidden template. Tab 1 fills a fixed set of card slots and shows the player's current month
 * card. Tab toggles go through changeSelected into selectPage, which shows one page and rebuilds
 * it from the config entries of type index + 1. Each entry is wrapped in a PayIcon whose click
 * callback either opens the confirmation tip (packs) or highlights the card and moves the effect
 * onto it. Every pay request reads and increments the shared static payId, and initComponent must
 * run before updateByModle because it resolves every field.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class PayUI :WindowBase
{
    /// <summary>
    /// Shared request counter. Each pay call, from the tip's OK button or from a PayIcon buy
    /// button, sends the current value and then adds one, so calls in one run send 1, 2, 3 and so
    /// on.
    /// </summary>
    public static int payId = 1;
    private UIToggle[] _tabs;
    private GameObject _payPage;
    private GameObject _cardPage;
    private PayIcon _tipsPage;
    /// <summary>
    /// Set by payItemClick and read by the OK button; the cancel button clears it.
    /// </summary>
    private PayIcon _currPay;
    private UIButton _tipOkBtn;
    private UIButton _tipCancelBtn;
    private UILabel _tipLabel;

    private GameObject _payItem;
    private UIScrollView _payView;
    private UIGrid _payGrid;
    private UILabel _payDiamond;

    private UILabel _cardTitle;
    private UILabel _cardDesc;
    private List<PayIcon> _cardItems;

    /// <summary>
    /// Index of the active tab. It also picks the config type, because both pages request type
    /// _currIdx + 1.
    /// </summary>
    private int _currIdx;

    /// <summary>
    /// Highlight that cardItemClick moves onto the selected card; it is hidden again whenever a
    /// page is selected or the window is refreshed.
    /// </summary>
    private GameObject _effect;

    private UILabel _monthCardLab;
    private UIButton _mCardGetBtn;

    public override void initComponent()
    {
        base.initComponent();
       
        _effect = _transform.Find("effect").gameObject;
        _effect.SetActive(false);

        // The order of the returned toggles fixes the index, and selectPage treats index 0 as the
        // pay page and index 1 as the card page.
        _tabs = TransformUtil.getChildComponentByPreName<UIToggle>(_transform.Find("tabs").transform, "tab");
        for (int i=0;i<_tabs.Length;i++)
        {
            EventDelegate.Add(_tabs[i].onChange, new EventDelegate(changeSelected));
            // All tabs start off, so that updateByModle switching tab 0 to true raises onChange
            // and builds the first page.
            _tabs[i].value = false;
        }


        _payPage = _transform.Find("PayPage").gameObject;
        _payPage.SetActive(false);
        _cardPage = _transform.Find("CardPage").gameObject;
        _cardPage.SetActive(false);
        
        _payItem = _transform.Find("payItem").gameObject;
        // Kept inactive as a template only; InitPayPage clones it into the grid and activates each
        // clone.
        _payItem.SetActive(false);
        _payView = _payPage.transform.Find("view").GetComponent<UIScrollView>();
        _payGrid = _payPage.transform.Find("view/grid").GetComponent<UIGrid>();
        _payDiamond = _payPage.transform.Find("diamond").GetComponent<UILabel>();

        _monthCardLab = _transform.Find("CardPage/monthCardLab").GetComponent<UILabel>();
        _mCardGetBtn = _transform.Find("CardPage/getBtn").GetComponent<UIButton>();


        // Card slots are fixed children reused on every visit, unlike pay items, which are
        // destroyed and recreated each time.
        Transform[] tfArr = TransformUtil.getChildsByPreName(_transform.Find("CardPage/view/grid"), "cardItem");
        _cardItems = new List<PayIcon>();
        PayIcon item = null;
        for (int i=0;i<tfArr.Length;i++)
        {
            item = new PayIcon(tfArr[i]);
            _cardItems.Add(item);
        }
        _cardTitle = _cardPage.transform.Find("title").GetComponent<UILabel>();
        _cardDesc = _cardPage.transform.Find("desc").GetComponent<UILabel>();


        // The tip panel is wrapped in a PayIcon so that updateByConfig can fill whichever price,
        // icon and text widgets it has from the chosen pack.
        _tipsPage = new PayIcon(_transform.Find("tip"));
        _tipsPage.transForm.gameObject.SetActive(false);

        _tipOkBtn = _tipsPage.transForm.Find("okBtn").GetComponent<UIButton>();
        _tipCancelBtn = _tipsPage.transForm.Find("cancelBtn").GetComponent<UIButton>();
        _tipLabel = _tipsPage.transForm.Find("Label").GetComponent<UILabel>();

        // When the server reports that the month card reward was claimed, the claim button is
        // hidden.
        addUpdateEvent("vip_monthcard_reward_ok", rewardOkHandler);

        EventDelegate.Add(_tipOkBtn.onClick, btnHandler);
        EventDelegate.Add(_tipCancelBtn.onClick, btnHandler);
        // One handler serves all three buttons, and btnHandler tells them apart through
        // UIButton.current.
        EventDelegate.Add(_mCardGetBtn.onClick, btnHandler);

    }

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);


        // Reopening always returns to tab 0. If that tab is already on, setting it to true raises
        // no change, so the page is built directly; otherwise the onChange event builds it.
        _currIdx = 0;
        if (_tabs[_currIdx].value)
        {
            selectPage(_currIdx);
        }
        else
        {
            _tabs[_currIdx].value = true;
        }

        _effect.SetActive(false);
    }

    //Events
    private void changeSelected()
    {
        // onChange also fires for the toggle that turns off. Returning for it means each tab
        // switch builds exactly one page.
        if (UIToggle.current != null && UIToggle.current.value == false)
            return;

        int index = CollectionUtil.getIndexOfInArray(_tabs, UIToggle.current);
        selectPage(index);
    }

    private void selectPage(int idx)
    {
        _currIdx = idx;
        _effect.SetActive(false);
        // Index 0 or 1 activates exactly one page; any other index hides both pages and builds
        // nothing.
        _payPage.SetActive(_currIdx == 0);
        _cardPage.SetActive(_currIdx == 1);

        switch (_currIdx)
        {
            case 0:
                InitPayPage();
                break;
            case 1:
                InitCardPage();
                break;
            default:

                break;
        }
    }

   

    private void InitPayPage()
    {
        _payDiamond.text = string.Empty + GameData.instance.myPlayer.diamond;
        List<DiamondAddConfig> itemList = GameData.instance.configData.getDiamondAddByType(_currIdx+1);
        GameObject go = null;
        PayIcon item = null;
        // Old clones are destroyed first so that repeated visits do not stack entries;
        // repositionNow then lays out the new children.
        TransformUtil.destroyAllChild(_payGrid.transform);
        for (int i = 0;i<itemList.Count;i++)
        {
            go = NGUITools.AddChild(_payGrid.gameObject,_payItem);
            go.SetActive(true);
            // Each clone is named after its config id.
            go.name = string.Empty + itemList[i].id;
            item = new PayIcon(go.transform);
            item.updateByConfig(itemList[i]);
            item.myClick = payItemClick;
        }
        _payGrid.repositionNow = true;
    }
    private void InitCardPage()
    {
        List<DiamondAddConfig> cardList = GameData.instance.configData.getDiamondAddByType(_currIdx+1);
        // Slots are filled only when there are at least as many as there are configs. With more
        // configs than slots, every slot keeps its previous content. Slots past the list are
        // hidden, so 3 slots with 2 configs hides slot 2.
        if(_cardItems.Count >= cardList.Count)
        {
            for (int i = 0; i < _cardItems.Count; i++)
            {
                if (i >= cardList.Count)
                {
                    _cardItems[i].transForm.gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    _cardItems[i].transForm.gameObject.SetActive(true);
                    _cardItems[i].updateByConfig(cardList[i]);
                    // Auto-selects the player's month card, or any config whose icon is 1.
                    // cardItemClick runs for each match in list order, so the last matching slot
                    // stays highlighted.
                    if (cardList[i].id == GameData.instance.myPlayer.vipData.monthCardId && GameData.instance.myPlayer.vipData.monthCardId > 0)
                    {
                        cardItemClick(_cardItems[i]);
                    }else if (cardList[i].icon == 1)
                    {
                        cardItemClick(_cardItems[i]);
                    }
                    _cardItems[i].myClick = cardItemClick;
                }
            }
        }

        // The remaining-time label appears only while the player's month card id is above zero.
        if (GameData.instance.myPlayer.vipData.monthCardId > 0)
        {
            _monthCardLab.gameObject.SetActive(true);
            getSelfCardInfo();
        }
        else
        {
            _monthCardLab.gameObject.SetActive(false);
        }
    }

    private void getSelfCardInfo()
    {
        string name=string.Empty;
        DiamondAddConfig config = GameData.instance.configData.getMonthCardById(GameData.instance.myPlayer.vipData.monthCardId);
        if (config != null)
        {
            name = config.name;
        }
        // Remaining time is the card's end time minus the server time.
        TimeSpan time = GameData.instance.myPlayer.vipData.monthCardEndTime - GameData.instance.serverTime;

        // The name stays empty when no config matches the id. TimeSpan.Days truncates, so 2 days
        // 20 hours shows 2.
        _monthCardLab.text = string.Format("[faea3c]{0}[-] 特权剩余：{1}天", name , time.Days.ToString());
        // A negative hour part hides the label; for example, 5 hours past the end gives Days 0 and
        // Hours -5.
        if(time.Hours < 0)
        {
            _monthCardLab.gameObject.SetActive(false);
        }
    }

    private void payItemClick(PayIcon icon)
    {
        // Items without a config do nothing, so the tip never opens without a pack to pay for.
        if (icon.myConfig == null)
            return;

        _currPay = icon;
        _tipsPage.transForm.gameObject.SetActive(true);
        _tipsPage.updateByConfig(icon.myConfig);
        _tipLabel.text = string.Format("确认花费￥{0}购买吗？",icon.myConfig.cost);
    }
    private void cardItemClick(PayIcon icon)
    {
        // Every slot shrinks to 0.9 and only the clicked one returns to full scale, so one card
        // looks selected.
        for (int i = 0; i < _cardItems.Count; i++)
        {
            _cardItems[i].transForm.localScale = new Vector3(0.9f, 0.9f, 1);
        }
        icon.transForm.localScale = Vector3.one;

        _effect.SetActive(true);
        _effect.transform.position = icon.transForm.position;

        _cardTitle.text = string.Format("[faea3c]{0}[-] {1}", icon.myConfig.name,"优惠特权");
        // Each '#' in des1 becomes a line break in the description.
        _cardDesc.text = Regex.Replace(icon.myConfig.des1, "#", "\n");

        // The claim button shows only when the day mask is 0, the player holds a month card that
        // has not timed out, and the clicked card is that card.
        _mCardGetBtn.gameObject.SetActive(GameData.instance.myPlayer.vipData.monthCardDayMask == 0 && 
            GameData.instance.myPlayer.vipData.monthCardId > 0 && GameData.instance.myPlayer.vipData.checkMonthCardTimeOut() == false && icon.myConfig.id == GameData.instance.myPlayer.vipData.monthCardId);
    }

    private void btnHandler()
    {
        if(UIButton.current == _tipOkBtn)
        {
            // Uses the pack stored by payItemClick, with des1 as the description, and reads then
            // increments payId. The tip closes right after the call, but _currPay is kept.
            FNSdk.Instance().pay(_currPay.myConfig.name, _currPay.myConfig.des1, _currPay.myConfig.cost  + string.Empty, "1", 10, _currPay.myConfig.id+string.Empty, "钻石", GameData.instance.svrData.sID + string.Empty, GameData.instance.myPlayer.userName, GameData.instance.myPlayer.suid + string.Empty, "1", (payId++) + string.Empty);
            _tipsPage.transForm.gameObject.SetActive(false);
        }
        else if(UIButton.current ==  _tipCancelBtn)
        {
            _currPay = null;
            _tipsPage.transForm.gameObject.SetActive(false);
        }
        else if(UIButton.current == _mCardGetBtn)
        {
            // The gain mode is set before the request is sent.
            GainItemManager.instance.mode = 3;
            NetManager.instance.sendProtoParams(1614u);
        }
    }

    private void rewardOkHandler(EventBase e)
    {
        _mCardGetBtn.gameObject.SetActive(false);
    }
}
/// <summary>
/// Wraps one purchasable entry's transform. Every child widget is optional and updateByConfig
/// touches only those found, so the same class serves pay items, card slots and the tip panel.
/// </summary>
public class PayIcon
{
    public delegate void PayClick(PayIcon icon);
    public Transform transForm;
    public PayClick myClick;
    public DiamondAddConfig myConfig;

    private UIEventListener listener;
    private UILabel _price;
    private UILabel _firstText;
    private UILabel _rmb;
    private UISprite _icon;
    private UISprite _card;
    private UISprite _card2;
    private UIButton _buyBtn;

    public PayIcon(Transform tf)
    {
        transForm = tf;
        _price = TransformUtil.tryGetCompoent<UILabel>(tf, "price");
        _firstText = TransformUtil.tryGetCompoent<UILabel>(tf, "desc");
        _icon = TransformUtil.tryGetCompoent<UISprite>(tf, "icon");
        _card = TransformUtil.tryGetCompoent<UISprite>(tf, "card");
        _card2 = TransformUtil.tryGetCompoent<UISprite>(tf, "card2");
        _rmb = TransformUtil.tryGetCompoent<UILabel>(tf, "rmb");
        _buyBtn = TransformUtil.tryGetCompoent<UIButton>(tf, "buyBtn");

        listener = tf.GetComponent<UIEventListener>();
        // Clicks are forwarded to myClick only when the transform carries a UIEventListener.
        if (listener)
        {
            listener.onClick = OnClick;
        }
        if (_buyBtn)
        {
            EventDelegate.Add(_buyBtn.onClick, buyBtnHandler);
        }
    }

    public void updateByConfig(DiamondAddConfig config)
    {
        myConfig = config;
        if(_price)
        {
            _price.text = string.Empty + config.add;
        }
        if(_rmb)
        {
            _rmb.text = "￥"+ config.cost;
        }
        if(_firstText)
        {
            _firstText.text = config.des1;
            // The desc label is visible only while the player still has the first-pay state.
            _firstText.gameObject.SetActive(GameData.instance.myPlayer.isFirstPay);
        }
        if(_icon)
        {
            _icon.spriteName = "pay_" + config.icon;
            _icon.MakePixelPerfect();
        }
        if(_card)
        {
            _card.spriteName = "card_" + config.icon;
        }
        if(_card2)
        {
            _card2.spriteName = "Tcard_" + config.icon;
        }
        // For card views, the buy button shows only when the month card has timed out and the
        // player holds no card id above zero; _buyBtn is used here without its own check.
        if(_card || _card2)
        {
            _buyBtn.gameObject.SetActive(GameData.instance.myPlayer.vipData.checkMonthCardTimeOut() && !(GameData.instance.myPlayer.vipData.monthCardId > 0));
        }
    }

    private void OnClick(GameObject obj)
    {
        if (myClick != null)
            myClick(this);
    }

    private void buyBtnHandler()
    {
        // Buys at once without the confirmation tip, sends des2 rather than des1, and shares
        // PayUI.payId with the window's OK button.
        FNSdk.Instance().pay(myConfig.name, myConfig.des2, myConfig.cost  + string.Empty, "1", 10, myConfig.id + string.Empty, "钻石", GameData.instance.svrData.sID + string.Empty, GameData.instance.myPlayer.userName, GameData.instance.myPlayer.suid + string.Empty, "1", (PayUI.payId++) + string.Empty);
    }
}
