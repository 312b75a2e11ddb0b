/*
 * Loads one named asset from an AssetBundle asynchronously and passes the result to every
 * registered callback. The first load call starts the request, and later calls for the same path
 * and bundle only add callbacks. Each call can register a finish callback, a progress callback and
 * a parameter, kept in three parallel lists. update must be polled each frame: it fires the
 * progress callbacks, and once the request is done it fires the finish callbacks and clears all
 * state so the loader can be reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class BundleLoader
{
	public delegate void BundleLoaderCallBack(AssetBundleRequest request,object param);
	private bool _isFinished;
	private AssetBundleRequest _request;
	private string _bundlePath;
	private AssetBundle _bundle;
	private List<BundleLoaderCallBack> _finish;
	private List<BundleLoaderCallBack> _process;
	private List<object> _param;

	public bool isFinished
	{
		get {return _isFinished;}
		private set {_isFinished = value;}
	}

	public string bundlePath
	{
		get {return _bundlePath;}
	}

	public AssetBundle bundle
	{
		get {return _bundle;}
	}

	

	public void load(string bundlePath, AssetBundle bundle,Type type, BundleLoaderCallBack finish = null,object param = null ,BundleLoaderCallBack process = null)
	{
		if(_finish == null)
		{
			_finish  = new List<BundleLoaderCallBack>();
		}
		if(_process == null)
		{
			_process = new List<BundleLoaderCallBack>();
		}
		if(_param == null)
		{
			_param = new List<object>();
		}


		// Callbacks are accepted when the loader is idle or the call matches the path and bundle
		// already loading; any other pair only triggers the assertion.
		if(_bundlePath == null && _bundle == null || isEqual(bundlePath,bundle))
		{
			// The three lists are always appended together, so index i in each belongs to the same
			// caller, and callDelegateList relies on that pairing.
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

		if(_request == null)
		{
			_bundle = bundle;
			_bundlePath = bundlePath;

			// If the bundle lacks the asset, the finish callbacks run immediately with a null
			// request, and the loader is reset without waiting for update.
			if(!bundle.Contains(bundlePath))
			{
				_isFinished = true;
				callDelegateList(_finish);
				destroy();
			}
			else
			{
				_isFinished = false;
				_request = bundle.LoadAsync(bundlePath,type);
			}
		}
	}

	public bool isEqual(string bundlePath, AssetBundle bundle)
	{
		return (_bundlePath != null) && (_bundle != null) && _bundlePath.Equals(bundlePath) && (_bundle == bundle);
	}

	public void update()
	{
		if(_request != null)
		{
			callDelegateList(_process);
			
			if(_request.isDone)
			{
				_isFinished = true;

				callDelegateList(_finish);
				destroy();
			}
		}
	}

	private void callDelegateList(List<BundleLoaderCallBack> calls)
	{
		if(calls == null)
		{
			return;
		}
		for(int i = 0; i < calls.Count; ++i)
		{
			if(calls[i] != null)
			{
				calls[i](_request, _param[i]);
			}
		}
	}

	private void destroy()
	{
		_request 	= null;
		_bundle 	= null;
		_bundlePath = null;
		_finish 	= null;
		_process 	= null;
		_param 		= null;
	}
}
