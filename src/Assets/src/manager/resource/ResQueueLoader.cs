/*
 * Loads a batch of assets through ResManager and reports progress and completion for the whole
 * batch. Names and configs are collected with addRes and addResData; startLoad then snapshots and
 * clears both lists and issues every load at once. Each success or failure bumps one counter until
 * all are counted.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 队列加载：依次加载加入的资产，全部完成后回调
/// </summary>
public class ResQueueLoader
{
    public delegate void QueueLoadFinish(object res, object info);
    public delegate void QueueLoadProcess(float process, object info);

    private ResManager _resMan;
    private List<ResConfig> _configs = new List<ResConfig>();
    private List<string> _names = new List<string>();
    private int _total;
    private int _loaded;
    private QueueLoadFinish _finish;
    private QueueLoadProcess _process;
    private object _info;

    public ResQueueLoader(ResManager resMan)
    {
        _resMan = resMan;
    }

    public void addRes(string resName)
    {
        _names.Add(resName);
    }

    public void addResData(ResConfig config)
    {
        _configs.Add(config);
    }

    public void startLoad(QueueLoadFinish finish, object info = null, QueueLoadProcess process = null)
    {
        _finish = finish;
        _info = info;
        _process = process;
        _total = _configs.Count + _names.Count;
        _loaded = 0;
        // An empty batch finishes immediately, inside startLoad.
        if (_total == 0)
        {
            callFinish();
            return;
        }
        // Copies and then clears, so resources added during loading go into the next batch.
        List<ResConfig> configs = new List<ResConfig>(_configs);
        List<string> names = new List<string>(_names);
        _configs.Clear();
        _names.Clear();
        foreach (ResConfig rc in configs)
        {
            _resMan.loadByConfig(rc, loadedOne, null, loadError);
        }
        foreach (string name in names)
        {
            _resMan.load(name, loadedOne, null, loadError);
        }
    }

    private void loadError(string error, object param)
    {
        Debug.LogWarning("queue load error:" + error);
        // Failures count as done so the batch still completes.
        loadedOne(null, param);
    }

    private void loadedOne(object res, object param)
    {
        ++_loaded;
        if (_process != null)
        {
            // Four items report 0.25, 0.5, 0.75 and 1.
            _process((float)_loaded / _total, _info);
        }
        if (_loaded >= _total)
        {
            callFinish();
        }
    }

    private void callFinish()
    {
        // Clears the callbacks before calling finish so it runs only once; finish gets null for
        // res and the caller's info.
        QueueLoadFinish finish = _finish;
        _finish = null;
        _process = null;
        if (finish != null)
        {
            finish(null, _info);
        }
    }
}
