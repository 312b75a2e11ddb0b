/*
 * A scene pickup that may or may not appear. It shows its model and a name tip over the fight UI.
 * Once setTarget gives it a target within 3 units, it glides toward the target's chest height and
 * shrinks. Within 0.5 units it applies its buff, heal and effect to the current hero, dispatches
 * "scene_drop_use" and destroys itself together with its tip. init must run before Update for its
 * cached fields to exist.
 */
using UnityEngine;

public class SceneCollectionAction : MonoBehaviour {
	private SceneDropConfig _config;
	private Transform _model;
	private Vector3 _pos;
	private Transform _target;
	private Transform _mTransform;
	private GameObject _tips;

	public void init(int configID){
		gameObject.layer = LayerMask.NameToLayer("Ground");
		_config = GameData.instance.configData.getSceneDropConfigByID(configID);
		int rate = _config.effectRate;
		// rdNum runs from 0 to 999 and the drop survives when rdNum <= rate, so effectRate is per
		// mille: 250 keeps it in 251 of 1000 draws, and 1000 or more keeps it every time.
		int rdNum = UnityEngine.Random.Range(0,1000);
		if (rate < rdNum) {
			Destroy(gameObject);
			return;
		}
		_mTransform = transform;
		_pos = transform.position;
		Object res = ResManager.instance.getRes(_config.model) as Object;

			if(res == null){
				// When the model is not cached, the "MC0001" model is shown at once and the real
				// model loads asynchronously; loadedModel then replaces it.
				res = ResManager.instance.getRes("MC0001") as Object;
				loadedModel(res, null);
				ResManager.instance.load(_config.model, loadedModel);
			}else{
				loadedModel(res, null);
			}

			_tips = DungeonSceneMan.instance.fightUI.addSceneDropTips();

			UILabel name = _tips.transform.Find("name").GetComponent<UILabel>();
			name.text = _config.name;
	}

	private void loadedModel(object res, object info){
		GameObject prefab = res as GameObject;
		if(prefab == null){
			return;
		}
		// Removes the earlier model instance, so the placeholder is swapped out and not doubled.
		if(_model != null){
			Destroy(_model.gameObject);		
		}

		GameObject instance = Instantiate(prefab) as GameObject;
		_model = instance.transform;
		_model.parent = transform;
		_model.localPosition = Vector3.zero;
	}

	public void setTarget(Transform target){
		_target = target;
	}

	private void adjustTipsPos(){
		if(_tips == null){
			return;		
		}

		Vector2 pos = DungeonSceneMan.instance.worldCamera.WorldToScreenPoint(transform.position + new Vector3(0, 2f , 0));
		pos = NGUIMath.ScreenToParentPixels(pos, _tips.transform.parent);
		_tips.transform.localPosition = (Vector3)pos;
	}



	
	// Update is called once per frame
	void Update () {
		adjustTipsPos();

		if (_target != null && Vector3.Distance(_target.position, _mTransform.position)< 3) {
			// The goal point is 1.2 units above the target's pivot, and the drop is used once it
			// is within 0.5 of that point.
			Vector3 fp = _target.position + new Vector3(0,1.2f,0);
			if (Vector3.Distance(fp, _mTransform.position) < 0.5f) {
				useOnHero(DungeonSceneMan.instance.curHeroAction);
				MvcEventDispatcher.instance.dispatch(new EventSimpleParam("scene_drop_use", _config));
				Destroy(gameObject);
			} else {
				// A Lerp factor of deltaTime*6 covers about 10% of the remaining gap per frame at
				// 60 fps, and the scale eases toward 0.3.
				_mTransform.position = Vector3.Lerp(_mTransform.position, fp, Time.deltaTime * 6);
				_mTransform.localScale = Vector3.Lerp(_mTransform.localScale, _tmp1, Time.deltaTime * 3);
			}
		}
	}

	private Vector3 _tmp1 = new Vector3(0.3f,0.3f,0.3f);



	/**
	 * 测试
	 */ 
	private void showName(){
	}

	/// <summary>
	/// Does nothing unless both the config and the hero exist. hpAddType 1 heals a fixed amount, 2
	/// heals a percentage, and other values skip healing. The absorb effect is parented to _target
	/// and removed after one second.
	/// </summary>
	private void useOnHero(HeroAction ha){
		if (_config != null && ha != null) {
			// buff 直接添加
			if (_config.buff != 0) {
				ha.addbuff(_config.buff, ha.id, ha.attack,ha.lv, ha, 1);			
			}
			// 恢复 - 固定值
			if (_config.hpAddType == 1) {
				ha.healBeforeCheckType(_config.hpAddNum);
			} else if(_config.hpAddType == 2){
				// 恢复 -范围内生命上限百分比
				ha.healByPercentage(_config.hpAddNum);
			}
			// 使用播放用的effect 的吸收
			if (_config.effect != null && _config.effect != string.Empty) {
				System.Object res = ResManager.instance.getRes(_config.effect);
				if (res != null) {
					GameObject bySkill = Instantiate(res as Object) as GameObject;
					bySkill.transform.parent = _target;
					bySkill.transform.localPosition = Vector3.zero;
					Destroy(bySkill, 1);
				}
			} 
		}
	}

	void OnDestroy(){
		// The tip lives in the fight UI and not under this object, so it is destroyed here.
		Destroy(_tips);
	}
}
