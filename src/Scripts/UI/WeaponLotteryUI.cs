/*
 * Lottery window with three boxes, each a LotteryItem bound by its position to one
 * WeaponLotteryType. WeaponLotteryUI copies its inspector price and cooldown arrays into static
 * fields before building the items, because the items read prices and cooldowns from those statics
 * by type. sCost holds two entries per type, the single-draw price then the ten-draw price, and
 * sFreeTime holds one cooldown per type. Opening the window starts a one-second repeat per item
 * that refreshes the countdown and button states, and closing it unregisters that repeat.
 */
using UnityEngine;

public class LotteryItem
{
    private UIButton _buyOneBtn;
    private UIButton _buyTenBtn;
    private WeaponLotteryType _type;
    private GameObject _indexPage;
    private GameObject _lotteryPage;
    private Transform _tranform;
    private UILabel _freeTime0, _freeTime1;
    private UILabel _oneCost0, _oneCost1, _tenCost;
    /// <summary>
    /// Looks up child widgets and wires the buy buttons at once, so the prefab must contain every
    /// path used in init.
    /// </summary>
    public LotteryItem(Transform source)
    {
        this._tranform = source;
        init();
    }
    public void setType(WeaponLotteryType type)
    {
        this._type = type;
    }
    private void init()
    {
        _buyOneBtn = _tranform.Find("lotterypage/buy1btn").GetComponent<UIButton>();
        _buyTenBtn = _tranform.Find("lotterypage/buy10btn").GetComponent<UIButton>();
        _freeTime0 = _tranform.Find("indexPage/Label").GetComponent<UILabel>();
        _freeTime1 = _tranform.Find("lotterypage/Label").GetComponent<UILabel>();
        //花费
        _oneCost0 = _tranform.Find("indexPage/money/price").GetComponent<UILabel>();
        _oneCost1 = _tranform.Find("lotterypage/money1/price").GetComponent<UILabel>();
        _tenCost = _tranform.Find("lotterypage/money10/price").GetComponent<UILabel>();

        EventDelegate.Add(_buyOneBtn.onClick, buyOneHandler);
        EventDelegate.Add(_buyTenBtn.onClick, buyTenHandler);
    }
    public void open()
    {
        // Repeats updateTimeHandler every second until close unregisters it; open and close calls
        // have to stay paired.
        TimerUtil.instance.registRepeatFunc(updateTimeHandler, 1f, -1);
    }
    public void close()
    {
        TimerUtil.instance.unregistRepeatFunc(updateTimeHandler);
    }
    private void updateTimeHandler()
    {
        updateTimeAndBtn();
    }
    public void updateUI()
    {
        updateCost();
        updateTimeAndBtn();
    }
    private void updateCost()
    {
        // Two prices per type: type 1 reads sCost[2] for a single draw and sCost[3] for ten draws.
        int one = WeaponLotteryUI.sCost[(int)_type * 2];
        int ten = WeaponLotteryUI.sCost[(int)_type * 2 + 1];
        _oneCost0.text = one.ToString();
        _oneCost1.text = one.ToString();
        _tenCost.text = ten.ToString();
    }
    public void updateTimeAndBtn()
    {
        // The next free-draw time for this type; the draw is free once the current time has
        // reached it.
        var d = GameData.instance.myPlayer.getWeaponDrawFreeTime()[(int)_type];
        var n = System.DateTime.Now;
        var isFree = n >= d;
        var tenCost = WeaponLotteryUI.sCost[(int)_type * 2 + 1];
        // The currency depends on the type: normal uses gold, bronze uses diamond, and any other
        // type uses honor.
        var hasCount = _type == WeaponLotteryType.normal ? GameData.instance.myPlayer.gold : _type == WeaponLotteryType.bronze ? GameData.instance.myPlayer.diamond : GameData.instance.myPlayer.honor;
        string text = null;
        if (isFree)
        {
            _buyOneBtn.isEnabled = true;
            text = WeaponLotteryUI.sTimeMes[1];
        }
        else
        {
            var ts = d - n;
            // Floored TotalHours lets waits past a day show as, for example, "26:05:09" instead of
            // wrapping the hours.
            text = string.Format(WeaponLotteryUI.sTimeMes[0], string.Format("{0:00}:{1:00}:{2:00}", System.Math.Floor(ts.TotalHours), ts.Minutes, ts.Seconds));
            int one = WeaponLotteryUI.sCost[(int)_type * 2];
            // While a draw is free the single button stays enabled whatever the balance; otherwise
            // the balance must cover the single price. The ten-draw button always needs the
            // balance.
            _buyOneBtn.isEnabled = hasCount >= one;
        }
        _freeTime0.text = text;
        _freeTime1.text = text;
        _buyTenBtn.isEnabled = hasCount >= tenCost;
    }
    private void enterLotteryHandler()
    {
    }
    private void buyOneHandler()
    {

        var d = GameData.instance.myPlayer.getWeaponDrawFreeTime()[(int)_type];
        var n = System.DateTime.Now;
        var isFree = n >= d;
        // The draw kind sent is the type plus 3, so type 0 sends 3.
        HeroDrawUI.sendDraw((int)_type + 3, 1, WeaponLotteryUI.sCost[(int)_type * 2], isFree);
        if (isFree)
        {
            // After a free draw the next free time is set locally to now plus this type's
            // cooldown, and the change is broadcast for listeners.
            var free = WeaponLotteryUI.sFreeTime[(int)_type];
            d = n.AddSeconds(free);
            GameData.instance.myPlayer.setWeaponDrawFreeTime(System.Convert.ToUInt32(d.Ticks / 1000000000L), (int)_type);
            MvcEventDispatcher.instance.dispatch(new EventBase("weapon_free_time_change"));
        }
    }
    private void buyTenHandler()
    {
        HeroDrawUI.sendDraw((int)_type + 3, 10, WeaponLotteryUI.sCost[(int)_type * 2 + 1], false);
    }
}
public class WeaponLotteryUI : WindowBase
{
    public int[] cost;
    public int[] freeTimeSeconds;
    private UIButton _strengthenBtn;
    private UIButton _weaponWareBtn;
    /// <summary>
    /// One slot per lottery type; initComponent asserts that the panel has the same number of box
    /// children.
    /// </summary>
    private LotteryItem[] _boxes = new LotteryItem[3];
    public static int[] sCost;
    public static int[] sFreeTime;
    /// <summary>
    /// Index 0 is the countdown format with a placeholder for the time, and index 1 is the free-now
    /// message.
    /// </summary>
    public static string[] sTimeMes = new string[] { "{0}后免费", "本次免费" };
    public WeaponLotteryUI()
    {

    }
    public override void initComponent()
    {
        // These must be set before the items are built because updateUI reads them; as statics,
        // they hold the arrays of the most recently initialized window.
        sCost = this.cost;
        sFreeTime = this.freeTimeSeconds;
        base.initComponent();
        _strengthenBtn = _transform.Find("qianghua").GetComponent<UIButton>();
        _weaponWareBtn = _transform.Find("wuqiku").GetComponent<UIButton>();
        Transform[] boxes = TransformUtil.getChildsByPreName(_transform.Find("Panel"), "box", 0);
        SimpleDebug.Assert(_boxes.Length == boxes.Length, "length not equal");
        for (int i = 0; i < _boxes.Length; i++)
        {
            _boxes[i] = new LotteryItem(boxes[i]);
            // The box index becomes its lottery type, so box order in the panel must follow the
            // enum order.
            _boxes[i].setType((WeaponLotteryType)i);
            _boxes[i].updateUI();
        }
        EventDelegate.Add(_strengthenBtn.onClick, strengthenBtnHandler);
        EventDelegate.Add(_weaponWareBtn.onClick, weaponWareBtnHandler);
    }
    public override void open()
    {
        base.open();
        foreach (var item in _boxes)
        {
            item.open();
        }
    }
    public override void close()
    {
        base.close();
        foreach (var item in _boxes)
        {
            item.close();
        }
    }
    private void strengthenBtnHandler()
    {
        // Both buttons open other windows by prefab name with the same load arguments.
        UIManager.instance.loadWindow("pre_ui_weapon_ui", null, null, null, true, true, 0.5f, 3);
    }
    private void weaponWareBtnHandler()
    {
        UIManager.instance.loadWindow("pre_ui_weapon_book", null, null, null, true, true, 0.5f, 3);
    }
}
