/*
 * Downloads one URL with WWW and shares the result among several callers. The first load call
 * creates the request; later calls for the same URL append finish and progress callbacks and their
 * parameters to parallel lists. update must be polled until the download completes or reports an
 * error. At that point the finish callbacks receive the WWW object and every field is cleared for
 * reuse.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CallbackLoader
{
	public delegate void BundleFileCallBack(AssetBundleCreateRequest rq,object param);

	public delegate void LoaderCallBack(WWW www, object param);

	private WWW _www;
	private bool _isFinished;
	private List<LoaderCallBack> _finish;
	private List<LoaderCallBack> _process;
	private List<object> _param;
	
	public WWW www
	{
		get {return _www;}
		private set {_www = value;}
	}
	
	public bool isFinished
	{
		get {return _isFinished;}
		private set {_isFinished = value;}
	}

	public string curUrl()
	{
		if(_www != null)
		{
			return _www.url;
		}
		return null;
	}

	public void load(string url,LoaderCallBack finish = null,object param = null ,LoaderCallBack process = null )
	{
		if(_finish == null)
		{
			_finish = new List<LoaderCallBack>();
		}
		if(_process == null)
		{
			_process = new List<LoaderCallBack>();
		}
		if(_param == null)
		{
			_param = new List<object>();
		}

		// _www doubles as the busy flag: only the first call after a reset starts a download, and
		// the URL check below compares against it.
		if(_www == null)
		{
			_isFinished = false;
			_www = new WWW(url);
		}

		if(_www.url.Equals(url))
		{
			if(finish != null || process != null)
			{
				_finish.Add(finish);
				_process.Add(process);
				_param.Add(param);
			}
		}
		else
		{
			SimpleDebug.Assert(false,"error load");
		}
	}

	public void update()
	{
		if( _www != null && !_isFinished)
		{
			callDelegateList(_process);
			
			if(_www.isDone || _www.error != null)
			{
				_isFinished = true;

				List<LoaderCallBack> calls = _finish;
				_finish = null;
				callDelegateList(calls);
				destroy();
			}
		}
	}

	private void callDelegateList(List<LoaderCallBack> calls)
	{
		if(calls == null)
		{
			return;
		}
		for(int i = 0; i < calls.Count; ++i)
		{
			if(calls[i] != null)
			{
				calls[i](_www, _param[i]);
			}
		}
	}

	private void destroy()
	{
		_www = null;
		_finish = null;
		_process = null;
		_param = null;
	}
}
