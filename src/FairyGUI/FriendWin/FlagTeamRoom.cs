/*
 * Drives a three-slot team room window for the player's current flag team. initComponent looks up
 * fixed child paths, binds every button, and builds one FlagTeamGrid per slot, tagging each slot's
 * op button with its index. updateByModle resets the menu, countdown and selection state, then
 * redraws the slots and buttons from GameData's curTeam. Pressing a slot's op button records that
 * slot in _curIdx and moves the shared popup menu onto it; getCurSelectRole reads the team member
 * back from that index. starFit runs a 30-second countdown through TimerUtil, and closeWin stops
 * it and discards the loaded models.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagTeamRoom : WindowBase
{
    /// <summary>
    /// 头像自带的点击按钮
    /// </summary>
    private UIButton _chatBtn; 
    private GameObject _menusObj;
    private UIButton _mGiveBtn; //放在模板下也可以
    private UIButton _mChatBtn;
    private UIButton _mAddBtn;
    private UIButton _mKickBtn;
    private UISprite _mBg;

    private GameObject _pGrid0;
    private GameObject _pGrid1;
    private GameObject _pGrid2;
    private UILabel _teamName;
    private UILabel _teamID;

    private GameObject _waitObj;
    private UILabel _waitTime;
    private UIButton _readyBtn;
    private UIButton _unReadyBtn;
    private UIButton _starFitBtn;
    private UIButton _closeBtn;
    private UIButton _cancleFitBtn;
    private UISprite _bg;
    

    private List<FlagTeamGrid> _grids;

    /// <summary>
    /// Whether the countdown is running; updateBtn uses it to swap the ready and start buttons for
    /// cancel.
    /// </summary>
    private bool _isFiting;
    /// <summary>
    /// Slot the popup menu belongs to, or -1 when none is selected.
    /// </summary>
    private int _curIdx = -1;
    /// <summary>
    /// Countdown value shown next, reset to 30 by starFit.
    /// </summary>
    private int _waitSences = 30;

    #region class member
    /// <summary>
    /// Wraps one slot's child objects, with idx matching its position in _grids and in the team's
    /// roleOrHero array.
    /// </summary>
    class FlagTeamGrid
    {
        public Transform _transform; 
        public UIButton _opBtn; 
        public GameObject _readyObj; 
        public GameObject _modelObj; //人物模型
        public GameObject _headObj;
       

        public int idx;
        /// <summary>
        /// rid of the model currently loaded, or -1 so the next updateModel always loads.
        /// </summary>
        public int curRoleID = -1;
        public FlagTeamGrid(Transform tf,int idx)
        {
            _transform = tf;
            _opBtn = tf.Find("opBtn").GetComponent<UIButton>();
            _headObj = tf.Find("headObj").gameObject;
            _modelObj = tf.Find("modelObj").gameObject;
            _readyObj = tf.Find("readyObj").gameObject;
            this.idx = idx;
            // The index stored on the button is read back in opHandler to tell which slot was
            // pressed.
            ParamMono.getParamMono(_opBtn.gameObject).p1 = idx;
        }

        public void updateModel(PlayerRoleData pr)
        {
            // The model is reloaded only when the role changes, which avoids rebuilding it on
            // every refresh.
            if( pr.rid == curRoleID )
            {
                return;
            }
            curRoleID = pr.rid;
           
            HeroIcon.loadHeroModel(_modelObj.transform, "model_hero_" + pr.roleConfig.id, pr.weapons[0], pr.curFunnel, null, pr.curWingData, "");

        }
    }
    #endregion

    #region init

    public override void initComponent()
    {
        base.initComponent();
        _chatBtn = _transform.Find("chatBtn").GetComponent<UIButton>();
        _menusObj = _transform.Find("menusObj").gameObject;
        _mGiveBtn = _transform.Find("menusObj/mGiveBtn").GetComponent<UIButton>();
        _mChatBtn = _transform.Find("menusObj/mChatBtn").GetComponent<UIButton>();
        _mAddBtn = _transform.Find("menusObj/mAddBtn").GetComponent<UIButton>();
        _mKickBtn = _transform.Find("menusObj/mKickBtn").GetComponent<UIButton>();
        _mBg = _transform.Find("menusObj/mBg").GetComponent<UISprite>();

        _pGrid0 = _transform.Find("pGrid0").gameObject;
        _pGrid1 = _transform.Find("pGrid1").gameObject;
        _pGrid2 = _transform.Find("pGrid2").gameObject;

        _teamName = _transform.Find("teamName").GetComponent<UILabel>();
        _teamID = _transform.Find("teamID").GetComponent<UILabel>();

        _waitObj = _transform.Find("waitObj").gameObject;
        _waitTime = _transform.Find("waitObj/waitTime").GetComponent<UILabel>();
        _readyBtn = _transform.Find("readyBtn").GetComponent<UIButton>();
        _unReadyBtn = _transform.Find("unReadyBtn").GetComponent<UIButton>();
        _starFitBtn = _transform.Find("starFitBtn").GetComponent<UIButton>();
        _closeBtn = _transform.Find("closeBtn").GetComponent<UIButton>();
        _cancleFitBtn = _transform.Find("cancleFitBtn").GetComponent<UIButton>();
        _bg = _transform.Find("bg").GetComponent<UISprite>();
       

        #region 绑定回调
        EventDelegate.Add(_chatBtn.onClick, btnClickHandler);
        EventDelegate.Add(_mGiveBtn.onClick, btnClickHandler);
        EventDelegate.Add(_mChatBtn.onClick, btnClickHandler);
        EventDelegate.Add(_mAddBtn.onClick, btnClickHandler);
        EventDelegate.Add(_mKickBtn.onClick, btnClickHandler);
        EventDelegate.Add(_readyBtn.onClick, btnClickHandler);
        EventDelegate.Add(_unReadyBtn.onClick, btnClickHandler);
        EventDelegate.Add(_starFitBtn.onClick, btnClickHandler);
        EventDelegate.Add(_closeBtn.onClick, btnClickHandler);
        EventDelegate.Add(_cancleFitBtn.onClick, btnClickHandler);
        // Clicking the menu's own background closes the menu.
        UIEventListener.Get(_mBg.gameObject).onClick = bgHide;
        #endregion

        //队友
        _grids = new List<FlagTeamGrid>();
        _grids.Add(new FlagTeamGrid(_pGrid0.transform, 0));
        _grids.Add(new FlagTeamGrid(_pGrid1.transform, 1));
        _grids.Add(new FlagTeamGrid(_pGrid2.transform, 2));

        // All three op buttons share opHandler, which relies on the index stored in each
        // FlagTeamGrid constructor.
        for (int i = 0; i < _grids.Count;++i)
        {
            EventDelegate.Add(_grids[i]._opBtn.onClick, opHandler);
        }

    }

    #endregion

    public override void updateByModle(object initData)
    {
        base.updateByModle(initData);
        // Clears the popup and countdown before redrawing, so state from an earlier showing does
        // not remain.
        bgHide();
        _waitObj.SetActive(false);
        _menusObj.SetActive(false);

        PlayerTeam team = GameData.instance.myPlayer.flagTeamData.curTeam;
        _teamID.text = team.teamID + "";
        _teamName.text = team.hName + "";

        _curIdx = -1;
        _isFiting = false;
        updateGrid();
        updateBtn();

    }

    private void updateBtn()
    {
        PlayerTeam team = GameData.instance.myPlayer.flagTeamData.curTeam;

        // Owner status decides between the owner's start/cancel controls and a member's
        // ready/unready controls.
        bool isOwn = team.ownid == GameData.instance.myPlayer.id;

        bool iAmReady = false;
        for (int i = 0; i < team.roleOrHero.Length; i++)
        {
            // Scans every slot for the local player's role and takes that slot's ready flag;
            // iAmReady stays false if the player is not found.
            if (team.roleOrHero[i] != null && team.roleOrHero[i] is PlayerRoleData && (team.roleOrHero[i] as PlayerRoleData).rid == GameData.instance.myPlayer.id)
            {
                iAmReady = team.readyState[i];
            }
        }

        _readyBtn.gameObject.SetActive(isOwn == false && iAmReady == false && !_isFiting);
        _unReadyBtn.gameObject.SetActive(isOwn == false && iAmReady && !_isFiting);
        _cancleFitBtn.gameObject.SetActive(_isFiting&&isOwn);
        _starFitBtn.gameObject.SetActive(!_isFiting && isOwn);
        // Only the UIButton component is toggled, so the kick and give entries stay visible for
        // non-owners but do not act as buttons.
        _mKickBtn.enabled = isOwn;
        _mGiveBtn.enabled = isOwn;

    }

    private void starFit()
    {
        _waitSences = 30;
        _waitObj.SetActive(true);
        _isFiting = true;

        updateBtn();

        // Called once right away so the label shows 30 at once; each of the 30 timer ticks then
        // shows one less. Unregistering first keeps a restart from running two countdowns.
        chageWaitSecond();
        TimerUtil.instance.unregistRepeatFunc(chageWaitSecond);
        TimerUtil.instance.registRepeatFunc(chageWaitSecond,1f,30);

    }

    void chageWaitSecond()
    {
        _waitTime.text = _waitSences + "";
        _waitSences--;
    }

    protected override void closeWin()
    {
        base.closeWin();
        // Destroying the models and resetting curRoleID makes updateModel load fresh models the
        // next time the window opens.
        for (int i = 0; i < _grids.Count; i++)
        {
            TransformUtil.destroyAllChild(_grids[i]._modelObj.transform);
            _grids[i].curRoleID = -1;
        }
        TimerUtil.instance.unregistRepeatFunc(chageWaitSecond);
        
    }

    void updateGrid()
    {
        PlayerTeam team = GameData.instance.myPlayer.flagTeamData.curTeam;
        // Slot i maps to _grids[i], so the team array must have no more entries than the three
        // grids.
        for (int i = 0; i < team.roleOrHero.Length; i++)
        {
            if (team.roleOrHero[i] == null)
            {
                _grids[i]._transform.gameObject.SetActive(false);
                // An emptied slot also closes the menu if the menu was open on it.
                if( _curIdx == i) // 如果菜单关联这个界面
                {
                    _menusObj.SetActive(false);
                }
            }
            else
            {
                _grids[i]._transform.gameObject.SetActive(true);
                PlayerRoleData pr = team.roleOrHero[i] as PlayerRoleData;
                // The ready mark is hidden for the owner, whose slot shows the head object
                // instead.
                _grids[i]._readyObj.SetActive(team.readyState[i] && team.ownid != pr.rid);
                _grids[i]._headObj.SetActive(team.ownid == pr.rid);
                _grids[i].updateModel(pr);
                // No op button appears on the local player's own slot, so the menu can't open on
                // yourself.
                _grids[i]._opBtn.gameObject.SetActive(pr.rid != GameData.instance.myPlayer.id);
            }
        }
    }

    #region 逻辑处理

    void opHandler()
    {
        _curIdx = ParamMono.getParamMono(UIButton.current.gameObject).p1;
        // The menu is placed at the pressed slot's local position, so both objects are assumed to
        // share a parent space.
        _menusObj.transform.localPosition = _grids[_curIdx]._transform.localPosition;
        _menusObj.gameObject.SetActive(true);
    }

    void bgHide(GameObject obj = null)
    {
        _menusObj.SetActive(false);
    }

    void btnClickHandler()
    {
        if (UIButton.current == _chatBtn)
        {
        }
        else if (UIButton.current == _mGiveBtn )
        {
        }
        else if (UIButton.current == _mChatBtn)
        {
        }
        else if (UIButton.current == _mAddBtn)
        {
        }
        else if (UIButton.current == _mKickBtn)
        {
        }
        else if (UIButton.current == _readyBtn)
        {
        }
        else if (UIButton.current == _unReadyBtn)
        {
        }
        else if (UIButton.current == _starFitBtn)
        {
        }
        else if (UIButton.current == _closeBtn)
        {
        }
        else if (UIButton.current == _cancleFitBtn)
        {
        }

    }

    PlayerRoleData getCurSelectRole()
    {
        PlayerTeam team = GameData.instance.myPlayer.flagTeamData.curTeam;
        // Returns null when no valid slot is selected, such as the -1 set by updateByModle; a slot
        // holding something other than PlayerRoleData also gives null.
        if (!CollectionUtil.isIdxIvalid(_curIdx, team.roleOrHero.Length))
        {
            return null;
        }
        return team.roleOrHero[_curIdx] as PlayerRoleData;

    }

    #endregion

}
