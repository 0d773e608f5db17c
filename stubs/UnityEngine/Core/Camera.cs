// Stand-in for Unity's Camera (orthographic projection over the Screen size), Renderer and SpriteRenderer.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in EngineHost.Live<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>Viewport (0..1 over the camera rect) to world; z is the distance in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            var t = transform;
            return t.position + t.right * ((p.x - 0.5f) * 2f * orthographicSize * aspect)
                + t.up * ((p.y - 0.5f) * 2f * orthographicSize) + t.forward * p.z;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var r = rect;
            return ViewportToWorldPoint(new Vector3((p.x / Screen.width - r.x) / r.width, (p.y / Screen.height - r.y) / r.height, p.z));
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
    }
}
