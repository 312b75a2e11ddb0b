/*
 * Runs a training window that shows hero models and a row of training position icons.
 * initComponent builds one HeroTrainingIcon for each "pos" child, using that child's open level
 * from OPEN_LEVELS. Update ticks the models every frame and the icons on a slower cycle.
 * updateByModle re-runs each icon's onOpen and reloads the models from the player's training data.
 * The models are hidden while the rules panel is up, after close, or when the window is not on
 * top.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroTrainingUI : WindowBase {
    //组队开穿
    public const int OpenTeamLv = 9;
    private const int UPDATE_FRAME = 15;
    readonly int[] OPEN_LEVELS = {0, 5, 10};
    private MultiHeroModel _heroModels;
    private List<HeroTrainingIcon> _heroPos = new List<HeroTrainingIcon>();
    private UIButton _ruleBtn, _ruleCloseBtn;
    private GameObject _ruleObj;
    private int _framePassed;

    /// <summary>
    /// Icons are ticked once every 16 frames: calls that find _framePassed at 0 to 14 only count
    /// up, and the call that finds 15 updates them and resets the counter to 0.
    /// </summary>
    void Update() {
        _heroModels.update();

        if (_framePassed < UPDATE_FRAME) {
            _framePassed++;
            return;
        }

        foreach (var hero in _heroPos) {
            hero.update();
        }
        _framePassed = 0;
    }

    public override void initComponent() {
        base.initComponent();
        var posObjs = transform.getChildsByPreName("pos", 1);
        _heroModels = new MultiHeroModel(transform.Find("models"));
        for (int i = 0; i < posObjs.Length; i++) {
            // OPEN_LEVELS is indexed by child position, so it needs an entry for each "pos" child;
            // the icon index passed starts at 1.
            _heroPos.Add(new HeroTrainingIcon(posObjs[i], i+1, OPEN_LEVELS[i]));
        }

        _ruleObj = _transform.Find("ruleObj").gameObject;
        _ruleBtn = _transform.Find("ruleButton").GetComponent<UIButton>();
        _ruleCloseBtn = _ruleObj.transform.Find("ruleCloseBtn").GetComponent<UIButton>();

        EventDelegate.Add(_ruleBtn.onClick, showRuleHandler);
        EventDelegate.Add(_ruleCloseBtn.onClick, showRuleHandler);
    }

    /// <summary>
    /// Both rule buttons share this handler, and UIButton.current tells which one fired.
    /// </summary>
    void showRuleHandler() {
        if (UIButton.current == _ruleBtn) {
            NGUITools.SetActive(_ruleObj, true);
            _heroModels.hide();
        }
        if (UIButton.current == _ruleCloseBtn) {
            NGUITools.SetActive(_ruleObj, false);
            _heroModels.show();
        }
    }


    public override void updateByModle(object initData) {
        base.updateByModle(initData);
        NGUITools.SetActive(_ruleObj, false);
        foreach (var hero in _heroPos) {
            hero.onOpen();
        }
        _heroModels.updateByData(GameData.instance.myPlayer.training);
    }

    public override void open() {
        base.open();
        _heroModels.show();
        // The listener is added on open and removed on close, so refresh events reach this window
        // only between the two.
        MvcEventDispatcher.instance.addEventListener("refresh_training_info",refreshHandler,false);
    }

    public override void close() {
        base.close();
        _heroModels.hide();
        MvcEventDispatcher.instance.removeEventListener("refresh_training_info", refreshHandler);
    }

    void refreshHandler(EventBase e)
    {
        this.updateByModle(null);
    }

    public override void topOrBottomUI(bool isTop) {
        base.topOrBottomUI(isTop);
        if (isTop) {
            _heroModels.show();
        }
        else {
            _heroModels.hide();
        }
    }
}
