/*
 * Sets up a non-player character from its config and keeps a floating name label over it. The
 * model is spawned under the object with a shadow scaled to its width, and a fixed box collider is
 * added. The object is placed from three-float arrays, and a label is created in the main UI. init
 * must run first, because Update's label placement relies on the transform and label that init
 * caches. Each frame the label moves to the screen point above the NPC and is hidden when that
 * point leaves the screen, and it is destroyed with the NPC.
 */
using UnityEngine;

public class NPCController : MonoBehaviour {
	private NpcConfig _config;
	private Transform _transform;
	private UILabel _nameLabel;
	private Transform _nameLabelParent;
	private Transform _nameLabelTF;
	public NPCController ()
	{
	}

	public NpcConfig config{
		get{return _config;}
	}

	public UILabel nameLabel{
		get{return _nameLabel;}
	}

	// Update is called once per frame
	void Update () {
		updateNamePos();
	}

	public void init(NpcConfig data){
		_config = data;
		_transform = transform;
		GameObject orign = ResManager.instance.getRes(data.modle) as GameObject;
		if (orign != null) {
			orign = Instantiate(orign, _transform.position, _transform.rotation) as GameObject;
			orign.transform.parent = _transform;
			Object shadow = ResManager.instance.getRes("shadow") as Object;
			if(shadow != null){
				GameObject shadowObj = Instantiate(shadow, _transform.position, _transform.rotation) as GameObject;
				// The shadow is scaled uniformly to the model's world bounds width on x, so a mesh
				// 0.8 wide gives a 0.8 scale; the -90 x rotation lays it flat.
				shadowObj.transform.localScale = orign.GetComponentInChildren<SkinnedMeshRenderer>().bounds.size.x * Vector3.one;
				shadowObj.transform.Rotate(-90,0,0);
				shadowObj.transform.parent = _transform;
			}
		}
		BoxCollider col = GetComponent<BoxCollider>();
		if(col == null){
			col = gameObject.AddComponent<BoxCollider>();
		}
		// The center (0,1,0) with height 1.8 makes the box span local y 0.1 to 1.9.
		col.center = new Vector3(0,1,0);
		col.size = new Vector3(1,1.8f,1);
		_transform.position = arrTovec(data.pos);
		_transform.eulerAngles = arrTovec(data.euler);
		_transform.localScale = arrTovec(data.scale);
		initName();

		// 初始化层
		NGUITools.SetLayer(this.gameObject, LayerMask.NameToLayer("team0"));
		setTipState(-1);
	}



	/// <summary>
	/// Reads only the first three elements; a shorter array throws IndexOutOfRangeException.
	/// </summary>
	private Vector3 arrTovec(float[] arr){
		return new Vector3(arr[0],arr[1],arr[2]);
	}


	/// <summary>
	/// Children of the label whose names start with "tip" are keyed by the text after those three
	/// characters ("tip2" gives 2), and only the one equal to idx stays active, so init's -1 hides
	/// every tip not keyed -1.
	/// </summary>
	public void setTipState(int idx){
		if (_nameLabel == null) {
			return;		
		}
		Transform[] trans = TransformUtil.getChildsByPreName(_nameLabel.transform, "tip", -1);
		for(int i = 0; i < trans.Length; i++){
			int cidx = ConvertTry.toInt32(trans[i].name.Substring(3));
			trans[i].gameObject.SetActive(cidx == idx);
		}
	}

	private void initName(){
		if (_nameLabel != null) {
			// Removes any earlier label so that a repeated init leaves no stray label in the UI.
			Destroy(_nameLabel.gameObject);		
		}

		_nameLabel = UIManager.instance.mainUI.createNameLabel(1);

		if (_nameLabel) {
			_nameLabelParent = _nameLabel.transform.parent;
			_nameLabelTF = _nameLabel.transform;			
		}
		freshLabel();
	}

	private void freshLabel(){
		if (_nameLabel) {
			_nameLabel.text = _config.name;
		}
	}

	protected void updateNamePos(){

		if (_nameLabel == null) {
			return;		
		}

		GameCameraAction cam = MainMapControl.instance.mainCamera;

		if(cam == null){
			return;
		}
		if (cam != null && _transform != null)
		{
		
			// The anchor sits 2 units above the pivot, scaled by the NPC's y scale: at scale 1.5
			// it is 3 units up.
			Vector2 pos = cam.camera.WorldToScreenPoint(_transform.position + new Vector3(0,2f*transform.localScale.y,0));
			// 判断屏幕外情况
			if (pos.x < 0 || pos.y < 0 || pos.x > Screen.width || pos.y > Screen.height) {
				_nameLabelTF.gameObject.SetActive(false);
				return;
			} else {
				_nameLabelTF.gameObject.SetActive(true);
			}
			// The label's parent lives in NGUI pixel space, so the screen point is converted
			// before it is assigned.
			pos = NGUIMath.ScreenToParentPixels(pos, _nameLabelParent);
			_nameLabelTF.localPosition = (Vector3)pos;
		}
	}

	/// <summary>
	/// The label sits in the UI hierarchy and not under the NPC, so it has to be destroyed
	/// explicitly.
	/// </summary>
	void OnDestroy(){
		if (_nameLabel) {
			Destroy(_nameLabel.gameObject);		
		}
	}
}
