// Stand-in for the Unity engine (UnityEngine): what a coroutine can wait on.
// A coroutine that yields a YieldInstruction waits (one frame at least) while its
// `internal virtual bool KeepWaiting` is true: AssetBundleRequest/AssetBundleCreateRequest override it, and WWW
// can too by deriving from YieldInstruction. AsyncOperation.isDone is !KeepWaiting.
// Application.LoadLevelAsync(name) is `return EngineLoop.LoadScene(name);` (see EngineLoop.cs).
namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting { get { return false; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool pending;
        internal override bool KeepWaiting { get { return pending; } }
        public bool isDone { get { return !KeepWaiting; } }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
