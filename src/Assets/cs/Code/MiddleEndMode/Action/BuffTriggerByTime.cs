/// <summary>
/// 按战斗时间触发的buff(如狂暴)：配置每行 [秒数, buff等级]
/// </summary>
public class BuffTriggerByTime {
	private BuffController _controller;
	private int _buffId;
	private int _belongId;
	private int _att;
	private int _lv;
	private int[][] _config;
	private int _index;		// 下一个要触发的配置
	private float _time;
	private bool _isPause;

	public BuffTriggerByTime(BuffController controller, int buffId, int belongId, int att, int lv)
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
		// Re-initialising restarts the clock and the rows.
		_time = 0;
	}

	public void update(float deltaTime)
	{
		if(_isPause || _config == null)
			return;
		// Time only advances while unpaused with a config set.
		_time += deltaTime;
		// Rows need rising seconds, and each fires once; with [[10,1],[30,2]], level 1 lands at 10
		// s and level 2 replaces it at 30 s.
		while(_index < _config.Length && _time >= _config[_index][0])
		{
			int[] c = _config[_index++];
			// Rows without a level use 1.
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
