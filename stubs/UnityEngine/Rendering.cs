// Stand-in for the Unity engine (UnityEngine): rendering as a device that draws nothing: renderers, materials,
// shaders, textures and cameras hold their fields (the `screen` command of the player is the real view).
using System.Collections.Generic;
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;
        public bool enabled = true;
        public Material material { get { return _material ?? (_material = new Material { name = name }); } set { _material = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }
    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        public Shader shader;
        public Texture mainTexture;
        public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }
    }
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            Shader s;
            if (!_shaders.TryGetValue(name, out s)) _shaders[name] = s = new Shader { name = name };
            return s;
        }
    }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        // a perspective projection from the camera's transform (looking along its forward) onto Screen
        float pixelsPerUnit { get { return Screen.height / 2f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float k = pixelsPerUnit / (Mathf.Abs(v.z) < 1e-5f ? 1e-5f : v.z);
            return new Vector3(Screen.width / 2f + v.x * k, Screen.height / 2f + v.y * k, v.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = new Vector3((position.x - Screen.width / 2f) / pixelsPerUnit, (position.y - Screen.height / 2f) / pixelsPerUnit, 1f);
            return new Ray(transform.position, transform.rotation * d);
        }
    }
}
