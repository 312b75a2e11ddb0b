/// <summary>
/// 按血量百分比触发的buff(如霸体)：配置每行 [血量百分比, buff等级]
/// </summary>
public class BuffTriggerByHp {
	private BuffController _controller;
	private int _buffId;
	private int _belongId;
	private int _att;
	private int _lv;
	private int[][] _config;
	private int _index;		// 下一个要触发的配置
	private bool _isPause;

	public BuffTriggerByHp(BuffController controller, int buffId, int belongId, int att, int lv)
	{
		_controller = controller;
		_buffId = buffId;
		_belongId = belongId;
		_att = att;
		_lv = lv;
	}

	public void initByConfigArray(int[][] config)
	{
		_config = config;
		_index = 0;
	}

	// hpRate: 当前血量百分比 0~100
	public void update(float hpRate)
	{
		// Paused calls keep unfired rows for later.
		if(_isPause || _config == null)
			return;
		// Rows need falling thresholds, and each fires once. With [[70,1],[30,2]], a value of 50
		// fires level 1, and a drop straight to 20 fires both, the second replacing the first.
		while(_index < _config.Length && hpRate <= _config[_index][0])
		{
			int[] c = _config[_index++];
			// A row without a second value uses level 1; no owner is passed.
			_controller.addbuff(_buffId, _belongId, _att, _lv, null, c.Length > 1 ? c[1] : 1);
		}
	}

	public void pause()
	{
		_isPause = true;
	}

	public void resume()
	{
		_isPause = false;
	}
}
