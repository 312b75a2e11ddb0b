/*
 * Queues text messages and shows them one at a time in a single MessageBox, first in, first out.
 * addMes appends to the queue and calls showNextMes. showNextMes shows the next message only in
 * show mode and when no message is on screen. When the box reports a click, showMesHandler runs
 * that message's callback, hides the panel and moves on to the next message. Listeners hear events
 * before and after each message is shown, after each click, and when the queue runs empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



public class MessageBoxManager : EventDispatcher
{
    public const string EVENT_SHOW_COMPELETE = "show_complete";

    public const string EVENT_BEFORE_SHOW_ONE_MES = "before_show_one_mes";
    public const string EVENT_AFTER_SHOW_ONE_MES = "after_show_one_mes";

    public const string EVENT_AFTER_CLICK_ONE_MES = "after_click_one_mes";
    public const int MODE_SAVE_MES_NOT_SHOW = 1;
    public const int MODE_SHOW_MES = 2;
    public const int MODE_DISABLE = 3;

    private class BoxParams
    {
        public string mes;
        public SimpleDelegate.IntAndObjDelegate callBack;
        public object parames;
        public bool isInput;
        public int[] btns;
        public BoxParams(string imes, SimpleDelegate.IntAndObjDelegate icallBack, object iparams, int[] ibtns)
        {
            this.mes = imes;
            this.callBack = icallBack;
            this.parames = iparams;
            this.btns = ibtns;
        }
    }

    private static MessageBoxManager _instance;

    private List<BoxParams> _mesList;
    private BoxParams _curMes;
    private bool _isShowing;
    public MessageBox _box;
    private int _mode = 2; ///1无条件存储信息到存储队列中，但不显示; 2正常模式，3disable不再接受mes

    public MessageBoxManager()
    {
        this._mesList = new List<BoxParams>();
    }

    public static MessageBoxManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MessageBoxManager();
            }
            return _instance;
        }
    }

    public void clearMes()
    {
        this._mesList.Clear();
    }

    /// <summary>
    /// Must run before any message is shown, because showNextMes and showMesHandler use _box
    /// without a null check.
    /// </summary>
    public void initUI()
    {
        if (_box == null)
        {
            _box = new MessageBox();
            NGUITools.SetActive(_box.transform.gameObject, false);
        }
    }

    public void addMes(string mes, SimpleDelegate.IntAndObjDelegate clickCallBack = null, object paramsInfo = null, int[] btns = null)
    {
        if (_mode == MODE_DISABLE)
        {
            return;
        }
        // The overflowing message is dropped. Later addMes calls are ignored until setMode picks
        // another mode.
        if (this._mesList.Count >= 100)
        {
            Debug.LogWarning("messagebbx mes is too much!, set mode disabel");
            _mode = MODE_DISABLE;
            return;
        }
        BoxParams box = new BoxParams(mes, clickCallBack, paramsInfo, btns);
        this._mesList.Add(box);
        showNextMes();
    }

    private void showNextMes()
    {
        if (this._mode != MODE_SHOW_MES)
        {
            // In store-only or disabled mode, messages stay queued. _isShowing tracks only whether
            // an earlier message is still open.
            this._isShowing = this._curMes != null;
            return;
        }
        if (this._mesList.Count <= 0)
        {
            this._isShowing = false;
            dispatch(new EventBase(EVENT_SHOW_COMPELETE));
            return;
        }
        // Keeps one message on screen at a time; the click handler calls this again to move on.
        if (_isShowing)
        {
            return;
        }
        BoxParams box = this._mesList[0];
        this._mesList.RemoveAt(0);
        this._curMes = box;
        this._isShowing = true;
        this.dispatch(new EventBase(EVENT_BEFORE_SHOW_ONE_MES));
        // The box gets null params, so the handler reads the stored params from _curMes instead.
        _box.show(box.mes, this.showMesHandler, null, box.btns);
        UIManager.instance.addTopPanel(_box.panel);
        this.dispatch(new EventBase(EVENT_AFTER_SHOW_ONE_MES));
    }

    private void showMesHandler(int result, object param)
    {
        // The callback runs while _isShowing is still true, so an addMes call inside it only
        // queues the message. The call at the end of this method then shows it.
        if (this._curMes.callBack != null)
        {
            this._curMes.callBack(result, this._curMes.parames);
        }
        this._curMes = null;
        this._isShowing = false;
        UIManager.instance.removeTopPanel(_box.panel);
        this.dispatch(new EventBase(EVENT_AFTER_CLICK_ONE_MES));
        this.showNextMes();
    }

    public int getMode()
    {
        return this._mode;
    }

    public void setMode(int value)
    {
        if (value == this._mode)
        {
            return;
        }
        int oldMode = this._mode;
        this._mode = value;
        // Switching back to show mode starts the queue again. If it is empty, this fires the
        // show-complete event.
        if (this._mode == MODE_SHOW_MES)
        {
            this.showNextMes();
        }
    }
}
