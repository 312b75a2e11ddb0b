/*
 * Slide-out star reward panel for the chapter on the current page. It adds up the player's stars
 * in that chapter for the current mode and shows them as text and a bar out of 18. It then sets
 * each reward box to not yet reachable, claimable or claimed. Boxes come from "box" children, and
 * each needs 6, 12, 18… stars by its position; reward configs are matched to boxes by their star
 * requirement. Refreshes on page scroll, star reward change and mode change only happen between
 * onOpen and onClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class DungeonRewardPanel
{
    /// <summary>
    /// NGUI colour tags: the stars earned appear in yellow and the maximum in white, for example
    /// "[ffff00]12[ffffff]/18".
    /// </summary>
    private const string PROGRESS_FORMAT = "[ffff00]{0}[ffffff]/{1}";
    private const int CHAPTER_MAX_STAR = 18;
    private UnityEngine.Transform _transform;
    private UnityEngine.Transform _rewardTips;
    private UIButton _panelBtn;
    private Transform _panelObj;
    private bool _isShowing = false;
    private TweenPosition _tween;
    private PageTurner _pageTurner;
    private UILabel _progressLabel;
    private List<StarRewardBoxItem> _boxes = new List<StarRewardBoxItem>();
    private BoxCollider _collider;
    private UIEventListener _listener;
    private UIProgressBar _rewardprogress;
    public DungeonRewardPanel(Transform tf, PageTurner pageturner)
    {
        _transform = tf;
        _pageTurner = pageturner;
        _collider = _transform.GetComponent<BoxCollider>();
        _panelBtn = _transform.Find("rewardBtn").GetComponent<UIButton>();
        _rewardTips = _transform.Find("rewardTips");
        _panelObj = _transform.Find("detail");

        _tween = _panelObj.GetComponent<TweenPosition>();
        _progressLabel = _panelObj.Find("progress").GetComponent<UILabel>();
        EventDelegate.Add(_panelBtn.onClick, changeState);
        var boxTfs = TransformUtil.getChildsByPreName(_panelObj, "box",1);
        for (int i = 0; i < boxTfs.Length; i++)
        {
            StarRewardBoxItem one = new StarRewardBoxItem(boxTfs[i]);
            // Box i needs 6 × (i + 1) stars: 6, 12 and 18 for three boxes.
            one.neededStar = 6 * (i+1);
            _boxes.Add(one);
        }
        _rewardprogress = _panelObj.Find("bar").GetComponent<UIProgressBar>();
        _listener = _transform.GetComponent<UIEventListener>();
        // Clicks on the panel root close the panel. The collider is only enabled while the panel
        // is showing.
        _listener.onClick = clickEmpty;
    }

    public void onOpen()
    {
        MvcEventDispatcher.instance.addEventListener("event_page_scrolled", updateRewardPanel);
        MvcEventDispatcher.instance.addEventListener("dungeon_star_reward_info_changed", updateRewardPanel);
        MvcEventDispatcher.instance.addEventListener("dramaDungeonModeChanged", updateRewardPanel);
        updateRewardPanel();
    }

    public void onClose()
    {
        MvcEventDispatcher.instance.removeEventListener("event_page_scrolled", updateRewardPanel);
        MvcEventDispatcher.instance.removeEventListener("dungeon_star_reward_info_changed", updateRewardPanel);
        MvcEventDispatcher.instance.removeEventListener("dramaDungeonModeChanged", updateRewardPanel);
    }

    private void clickEmpty(GameObject go)
    {
        _collider.enabled = false;
        _isShowing = false;
        _tween.PlayReverse();
    }

    /// <summary>
    /// 更新阶段奖励进度条，阶段奖励已领取与未领取标示
    /// </summary>
    public void updateRewardPanel(EventBase e = null)
    {
        _progressLabel.text = string.Format(PROGRESS_FORMAT, getChapterTotalGetStars(_pageTurner.currentPageIndex + 1), CHAPTER_MAX_STAR);
        int currentChapter = _pageTurner.currentPageIndex + 1;
        List<DramaDungeonRewardConfig> configs = GameData.instance.configData.getDramaDungeonRewardByChapter(currentChapter, DungeonSceneMan.instance.currentMode);
        for (int i = 0; i < configs.Count; i++)
        {
            // A config needing 6, 12 or 18 stars maps to box 0, 1 or 2 and gives that box its
            // reward id for this chapter.
            int index = configs[i].stars / 6 - 1;
            _boxes[index].currentID = configs[i].id;
        }
        List<int> rewarded = getRewardedIDByChapter(currentChapter);
        foreach (StarRewardBoxItem item in _boxes)
        {
            // A box below its star requirement is unreachable. Otherwise it is claimable, unless
            // its id is among the claimed rewards, in which case it is claimed.
            if (item.neededStar > getChapterTotalGetStars(currentChapter))
            {
                item.setShowState(StarRewardBoxItem.showState.unget);
                continue;
            }
            item.setShowState(StarRewardBoxItem.showState.toGet);
            foreach (int one in rewarded)
            {
                if (item.currentID == one)
                {
                    item.setShowState(StarRewardBoxItem.showState.hasGot);
                    break;
                }
            }
        }
        // Must run after the box states are set, because it reads the tip objects those states
        // switch on and off.
        _rewardTips.gameObject.SetActive(currentChapterHasReward());

        // The bar fill is stars earned divided by 18, so 12 stars gives about 0.667.
        _rewardprogress.value = (float)getChapterTotalGetStars(currentChapter) / (float)CHAPTER_MAX_STAR;
    }

    /// <summary>
    /// True if any box is showing its claimable tip.
    /// </summary>
    private bool currentChapterHasReward()
    {
        bool re = false;
        foreach (var item in _boxes)
        {
            if (item.tips.gameObject.activeSelf)
            {
                re = true;
                break;
            }
        }
        return re;
    }

    /// <summary>
    /// 获取章节所有是否领取任务
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    public List<int> getRewardedIDByChapter(int chapter)
    {
        List<int> rewardIdsGotInChapter = new List<int>();
        List<DramaDungeonRewardConfig> configs = GameData.instance.configData.getDramaDungeonRewardByChapter(chapter, DungeonSceneMan.instance.currentMode);
        foreach (DramaDungeonRewardConfig one in configs)
        {
            foreach (int i in GameData.instance.myPlayer.gotStarRewardIDs)
            {
                if (one.id == i)
                {
                    rewardIdsGotInChapter.Add(i);
                }
            }
        }
        return rewardIdsGotInChapter;
    }

    /// <summary>
    /// Normal mode adds up the stars of won dungeons in the chapter, and elite mode adds up the
    /// score of elite records in the chapter. Each record's chapter is looked up from its dungeon
    /// config.
    /// </summary>
    private int getChapterTotalGetStars(int chapter)
    {
        int totalStars = 0;

        List<int> rewarded = getRewardedIDByChapter(chapter);
        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Normal)
        {
            foreach (var dungeonData in GameData.instance.myPlayer.winedDungeonData)
            {
                if (GameData.instance.configData.getDungeonsByID(dungeonData.dungeonID).chapter == chapter)
                {
                    totalStars += dungeonData.stars;
                }
            }
        }

        if (DungeonSceneMan.instance.currentMode == DramaDungeonMode.Elite)
        {
            foreach (var dungeonData in GameData.instance.myPlayer.eliteDungeonInfo)
            {
                if (GameData.instance.configData.getDungeonsByID(dungeonData.id).chapter == chapter)
                {
                    totalStars += dungeonData.score;
                }
            }
        }

        return totalStars;
    }

    /// <summary>
    /// Flips the panel open or closed, and enables the background collider only while it is open.
    /// </summary>
    private void changeState()
    {
        setShowState(!_isShowing);
        _collider.enabled = _isShowing;
    }

    /// <summary>
    /// Only plays the slide tween and records the state; the collider is left to the caller.
    /// </summary>
    public void setShowState(bool state)
    {
        _isShowing = state;
        if (state)
        {
            _tween.PlayForward();
        }
        else
        {
            _tween.PlayReverse();
        }
    }
}

/// <summary>
/// One star reward box. currentID is set by the panel for each chapter, and neededStar by the box's
/// position.
/// </summary>
class StarRewardBoxItem
{
    public enum showState
    {
        /// <summary>
        /// 尚未达到领取条件
        /// </summary>
        unget = 0,
        /// <summary>
        /// 已达到领取条件，但未领取
        /// </summary>
        toGet = 1,
        /// <summary>
        /// 已领取
        /// </summary>
        hasGot = 2
    }

    public int currentID;
    private UIButton _btn;
    private showState _showState;
    private Transform _tf;
    private Transform _tips;
    public int neededStar;
    private string _spriteName;
    private UISprite _icon;
    private UIEventListener _enterEvent;

    public StarRewardBoxItem(Transform tf)
    {
        _tf = tf;
        _icon = tf.GetComponent<UISprite>();
        // The original sprite name is kept so the claimed variant can be derived from it every
        // time the state changes.
        _spriteName = _icon.spriteName;
        _tips = tf.Find("rewardTips");
        _btn = tf.GetComponent<UIButton>();
        EventDelegate.Add(_btn.onClick, getRewardHandler);
    }

    public Transform tips
    {
        get { return _tips; }
    }

    public void ShowTip()
    {
        // Rewards that have already been claimed show no preview.
        if (GameData.instance.myPlayer.gotStarRewardIDs.IndexOf(currentID) > -1)
        {
            return;
        }

        // Opens the preview window with the reward entries and this box's game object.
        UIManager.instance.loadWindow("pre_ui_vitality_tips", new object[] { getReward(), _tf.gameObject });
    }

    private int[][] getReward()
    {
        List<int[]> reward = new List<int[]>();
        DramaDungeonRewardConfig config = GameData.instance.configData.getDramaDungeonRewardByID(currentID);
        foreach (int[] one in config.rewards)
        {
            // Each config row is reordered into a three-value entry made from its fourth, first
            // and third values.
            reward.Add(new int[] { one[3], one[0], one[2] });
        }
        return reward.ToArray();
    }

    public void getRewardHandler()
    {
        // A visible tip means the box is claimable, so a click sends request 526 with this reward
        // id; otherwise the click only previews the reward.
        if (_tips.gameObject.activeSelf)
        {
            NetManager.instance.sendProtoParams(526, new object[] { currentID });
        }
        else
        {
            ShowTip();
        }
    }

    public void setShowState(showState showsState)
    {
        _showState = showsState;
        bool showTip = _showState == showState.toGet;
        _tips.gameObject.SetActive(showTip);
        if (showsState == showState.hasGot)
        {
            // The claimed sprite is the base name plus "_" plus the base name's last two
            // characters: a base name ending in "01" becomes that name followed by "_01".
            _icon.spriteName = _spriteName + "_" + _spriteName.Substring(_spriteName.Length - 2);
        }
        else
        {
            _icon.spriteName = _spriteName;
        }
    }
}
