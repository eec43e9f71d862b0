// Stand-in for Unity's rendering and physics components (Unity engine): Renderer, SpriteRenderer, SpriteMask, MeshFilter, ParticleSystem(Renderer), Camera, Canvas, CanvasGroup, colliders and raycasts. Nothing is drawn; they keep what is set, and Camera does orthographic math.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material _material;
        bool _own;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get { return _material; } set { _material = value; _own = false; } }

        /// <summary> The renderer's own copy of the shared material, made on first use. </summary>
        public Material material
        {
            get
            {
                if (!_own) { _material = _material == null ? new Material() : new Material(_material); _own = true; }
                return _material;
            }
            set { sharedMaterial = value; }
        }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        /// <summary> Seconds; host-settable (Unity's default is 5). </summary>
        public float duration { get; set; } = 5f;
        /// <summary> True once Play was called. </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystemRenderer : Renderer
    {
        /// <summary> Stand-in member: the particles' mesh in local space, set by the host (nothing is simulated). </summary>
        public Mesh particleMesh { get; set; }

        /// <summary> Copies particleMesh into mesh; with useTransform moved by the renderer's position and rotation. </summary>
        public void BakeMesh(Mesh mesh, bool useTransform)
        {
            mesh.Clear();
            if (particleMesh == null) return;
            mesh.vertices = System.Array.ConvertAll(particleMesh.vertices, v => useTransform ? transform.position + transform.rotation * v : v);
            mesh.uv = particleMesh.uv;
            mesh.triangles = particleMesh.triangles;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Collider2D : Behaviour { }
    public class PolygonCollider2D : Collider2D { }
    public class Collider : Component { }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public static class Physics
    {
        /// <summary> There are no 3D colliders here, so nothing is hit. </summary>
        public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
    }

    /// <summary> Always orthographic: the view is orthographicSize * 2 units high and Screen's aspect wide, centred on the camera. </summary>
    public class Camera : Behaviour
    {
        /// <summary> The first camera found among the loaded objects. </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }

        /// <summary> Nothing is drawn. </summary>
        public void Render() { }

        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(p.x / (2 * orthographicSize * Aspect) + 0.5f, p.y / (2 * orthographicSize) + 0.5f, p.z);
        }

        /// <summary> Screen pixels over the screen size. </summary>
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x / Screen.width - 0.5f) * 2 * orthographicSize * Aspect, (position.y / Screen.height - 0.5f) * 2 * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.rotation * Vector3.forward);
        }
    }
}
