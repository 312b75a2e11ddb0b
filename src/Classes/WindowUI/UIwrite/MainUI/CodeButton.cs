/*
 * Runs a cooldown on an NGUI button. playCD disables the button and sets the remaining time.
 * Update counts it down each frame, shrinking the optional code sprite's fill from 1 to 0, and
 * re-enables the button once it reaches zero. init runs from Awake but can be called earlier, and
 * it looks up the sprite and button only once.
 */
using UnityEngine;
/* CodeButton
 * 使用方法：1.需要按钮节点ＵＩ带着这个ＵＩ脚本上去，
 *           ２.并且该节点上有一种Ｕｉ为Ｓｐｒｉｔｅ的子节点，在检解器节点后面会有一个名称更改面板，把名称更改为ｃｏｄｅ，
 *                 有这个子节点，才能播放ＣＤ　图片，
 *           ３．只需要调用　playCD（）这个方法即可
 * */
public class CodeButton : MonoBehaviour {

    public UISprite codeSP
    {
        get;
        private set;
    }

    public UIButton btn
    {
        get;
        private set;
    }

    public UISprite btnBg
    {
        get;
        private set;
    }

    public float totalCD = 5;//CD时间为５秒

    public float curCD = 0;

    private bool _isInited = false;
	// Use this for initialization
	void Awake () 
	{
        init();
	}
    /// <summary>
    /// 初始化，可外部调用
    /// </summary>
    public void init()
    {
        if (_isInited) return;
        Transform codeTf = transform.Find("code");
        if (codeTf != null)
        {
            codeSP = codeTf.gameObject.GetComponent<UISprite>();
        }
        btn = gameObject.GetComponent<UIButton>();
        // The Background child is required, while the code child is optional.
        btnBg = transform.Find("Background").gameObject.GetComponent<UISprite>();

        _isInited = true;
    }

	void Start () 
	{
	
	}

    void Update () 
    {
        if (curCD > 0)
        {
            curCD -= Time.deltaTime;
            // Clamped so the fill never goes negative; totalCD 5 with 2.5 left gives a fill of
            // 0.5.
            if (curCD < 0) curCD = 0;
            if (codeSP != null)
            {
                codeSP.fillAmount = curCD / totalCD;
            }
        }
        else 
        {
            if (codeSP != null)
            {
                codeSP.fillAmount = 0;
            }
            // The button is re-enabled on every idle frame, so any other disabling only holds
            // while a cooldown runs.
            btn.isEnabled = true;
        }
	}

    /// <summary>
    /// 开始播放CD，要监听CD过的话，可以监听这个按钮的可点击属性值
    /// </summary>
    /// <param name="cd"></param>
    public void playCD(float cd)
    {
        // totalCD is replaced as well, so the fill starts at 1 for any cd; a cd of 0 or less
        // re-enables the button on the next frame.
        totalCD = cd;
        curCD = cd;
        if (btn != null)
        {
            btn.isEnabled = false;
        }
    }
}
