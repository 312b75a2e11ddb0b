// Stand-in for the Unity engine (UnityEngine): Input with no device (nothing pressed, no touch); the player clicks through NGUI instead.
namespace UnityEngine
{
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
    }
    public enum KeyCode { None = 0, E = 101, F = 102, T = 116, LeftShift = 304 }
}
