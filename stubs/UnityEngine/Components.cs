// Stand-in for Unity's UnityEngine engine API: plain state-holding components and assets (renderers, materials, textures, camera, audio, animator).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material()
        {
            name = "Material";
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }

        public Texture mainTexture { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = string.Empty;
        }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }
    }

    public class MeshFilter : Component
    {
        private Mesh ownMesh;

        public Mesh sharedMesh { get; set; }

        // Like Unity, the first read of mesh gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (ownMesh == null)
                {
                    ownMesh = new Mesh();
                    if (sharedMesh != null)
                    {
                        ownMesh.name = sharedMesh.name;
                        ownMesh.vertices = sharedMesh.vertices;
                    }
                    sharedMesh = ownMesh;
                }
                return ownMesh;
            }
            set
            {
                ownMesh = value;
                sharedMesh = value;
            }
        }

        internal override void OnCloned()
        {
            ownMesh = null;
        }
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get; set; }

        // Like Unity, the first read of material gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (ownMaterial == null)
                {
                    ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    ownMaterial.name += " (Instance)";
                    sharedMaterial = ownMaterial;
                }
                return ownMaterial;
            }
            set
            {
                ownMaterial = value;
                sharedMaterial = value;
            }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        internal override void OnCloned()
        {
            ownMaterial = null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public float fieldOfView { get; set; } = 60f;
        public bool useOcclusionCulling { get; set; } = true;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class Animation : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        // The state last asked for by Play or CrossFade (not a Unity member).
        public string CurrentState { get; private set; } = string.Empty;

        public void Play(string stateName) { CurrentState = stateName; }

        public void CrossFade(string stateName, float transitionDuration) { CurrentState = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(CurrentState); }

        public void SetBool(string name, bool value) { }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }

        public void SetInteger(string name, int value) { }

        internal override void OnCloned()
        {
            floats = new Dictionary<string, float>(floats);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }
}
