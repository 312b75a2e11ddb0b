/*
 * Base class for reward popups. init binds a box transform and its okBtn. showData stores an OK
 * callback with a parameter and then draws the data. Subclasses override updateByData to fill
 * their own icon after calling this base version, which moves an optional effect child to the UI3D
 * layer and plays its particles.
 */
using UnityEngine;

public class GainBoxBase
{
		protected Transform _transform;
		protected object _data;
		protected UIPanel _panel;

		public GainBoxBase ()
		{

		}

  
		public Transform transform {
				get {
						return _transform;
				}
		}

		public object data {
				get {
						return _data;
				}
		}

		public UIPanel panel {
				get {
						return _panel;
				}
		}

		public virtual void init (Transform transformIn)
		{
				this._transform = transformIn;
				this._panel = transformIn.GetComponent<UIPanel> ();
				EventDelegate.Add (transformIn.Find ("okBtn").GetComponent<UIButton> ().onClick, sureHandler);
		}

		public virtual void topOrBottomUI (bool isTop)
		{

		}

		/// <summary>
		/// The callback and parameter are cleared before the call, so a callback that shows new
		/// data keeps its new callback.
		/// </summary>
		void sureHandler ()
		{
				SimpleDelegate.ObjDelegate func = _okClick;
				object temp = _param;
				_okClick = null;
				_param = null;
				if (func!=null) {
					func (temp);
				} 
		}

    	protected SimpleDelegate.ObjDelegate _okClick;
    	protected object _param;
		public void showData (object dataIn, SimpleDelegate.ObjDelegate clickHandler, object param = null)
		{
				_okClick = clickHandler;
    			_param = param;
				updateByData(dataIn);
		}

		protected virtual  void updateByData (object data)
		{
				Transform trans = _transform.Find ("effect");
				if (trans) {
						NGUITools.SetLayer (trans.gameObject, LayerMask.NameToLayer ("UI3D"));
						UIUtil.addAlwayLayer (trans.transform, new int[1] {
								LayerMask.NameToLayer ("UI3D")
						});
						if (trans.particleSystem) {
								trans.particleSystem.Play ();
						}
				}
		}
}
