/*
 * Declares add, minus, confirm and cancel buttons and four labels, but initComponent only runs the
 * base window setup and assigns none of them.
 */
using UnityEngine;


public class BuySweepTimeUI : WindowBase
{
    private UIButton _addBtn;
    private UIButton _minusBtn;
    private UIButton _confirmBtn;
    private UIButton _cancelBtn;

    private UILabel _times;
    private UILabel _canBuyTimes;
    private UILabel _moneyNeed;
    private UILabel _moneyHave;

    public BuySweepTimeUI() { }

    public override void initComponent()
    {
        base.initComponent();
    }


}
