/*
 * Starts an async scene load and fires the finish callback from the first update call that sees it
 * done.
 */
using UnityEngine;

/// <summary>
/// 异步加载场景，由持有者每帧调用update，加载完成后回调
/// </summary>
public class SceneLoader
{
    private AsyncOperation _op;
    private SimpleDelegate.VoidDelegate _finish;

    public void loadScene(string sceneName, SimpleDelegate.VoidDelegate finish)
    {
        _finish = finish;
        _op = Application.LoadLevelAsync(sceneName);
    }

    public void update()
    {
        if (_op != null && _op.isDone)
        {
            // Cleared first so the callback runs only once.
            _op = null;
            if (_finish != null)
            {
                _finish();
            }
        }
    }
}
