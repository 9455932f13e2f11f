// Stand-in for Unity's scene objects (UnityEngine): GameObject, components, transforms, meshes,
// materials and textures, with only the members the game and its example call. Nothing is drawn:
// meshes and materials keep what they are given so the host can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Clones a GameObject with copies of its components, placed at position and rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be cloned here, since any other Object throws, and children
            // are not copied, unlike Unity, which clones any Object with its whole hierarchy.
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(source.activeSelf);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                copy.attach(c.cloneFor(copy));
            }
            return copy as T;
        }

        public static implicit operator bool(Object o) { return o != null; }
    }

    public sealed class SerializeField : Attribute { }

    public class GameObject : Object
    {
        public static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        bool active = true;

        public GameObject(string name) : this(name, null) { }

        /// <summary>
        /// A RectTransform among the types takes the place of the plain Transform.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types != null && Array.IndexOf(types, typeof(RectTransform)) >= 0;
            transform = rect ? new RectTransform() : new Transform();
            attach(transform);
            if (types != null)
                foreach (Type t in types)
                    if (t != null && t != typeof(RectTransform)) AddComponent(t);
            all.Add(this);
        }

        /// <summary>
        /// Inactive objects are found too, unlike Unity, where Find returns only active ones.
        /// </summary>
        public static GameObject Find(string name) { return all.Find(o => o.name == name); }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        internal void attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Host.behaviours.Add((MonoBehaviour)c);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            attach(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(string type)
        {
            return components.Find(c => c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) if (c is T) found.Add((T)(object)c);
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        internal virtual Component cloneFor(GameObject owner) { return (Component)MemberwiseClone(); }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 local;
        Quaternion localRot = Quaternion.identity;
        Vector3 euler;

        public Transform parent { get { return parentTransform; } }

        public void SetParent(Transform p)
        {
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            parentTransform = p;
            position = worldPos;
            rotation = worldRot;
        }

        public Vector3 localPosition { get { return local; } set { local = value; } }

        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + parentTransform.rotation * local; }
            set { local = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion localRotation { get { return localRot; } set { localRot = value; euler = value.eulerAngles; } }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return euler; }
            set { euler = value; localRot = Quaternion.Euler(value); }
        }

        public void Rotate(Vector3 eulers) { localRotation = localRot * Quaternion.Euler(eulers); }
    }

    /// <summary>
    /// A UI transform; its anchored position is the x and y of its local position.
    /// </summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// Anchors and pivot are ignored, unlike Unity, where the anchored position is measured
        /// from them.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class MeshFilter : Component
    {
        Mesh own;

        /// <summary>
        /// This filter's own mesh, made on first use.
        /// </summary>
        public Mesh mesh { get { if (own == null) own = new Mesh(); return own; } }

        internal override Component cloneFor(GameObject owner)
        {
            MeshFilter copy = (MeshFilter)base.cloneFor(owner);
            copy.own = null;
            return copy;
        }
    }

    public class Mesh : Object
    {
        List<Vector3> verts = new List<Vector3>();
        List<Color> cols = new List<Color>();
        List<int> tris = new List<int>();
        Dictionary<int, List<Vector4>> uvs = new Dictionary<int, List<Vector4>>();

        /// <summary>
        /// Never computed here; Unity recalculates bounds when triangles are set.
        /// </summary>
        public Bounds bounds;

        public int vertexCount { get { return verts.Count; } }
        public Color[] colors { get { return cols.ToArray(); } }
        public int[] triangles { get { return tris.ToArray(); } }

        public void Clear()
        {
            verts.Clear(); cols.Clear(); tris.Clear(); uvs.Clear();
        }

        public void SetVertices(List<Vector3> v) { verts = new List<Vector3>(v); }
        public void SetColors(List<Color> c) { cols = new List<Color>(c); }
        /// <summary>
        /// The submesh argument is ignored; Unity keeps a triangle list per submesh.
        /// </summary>
        public void SetTriangles(List<int> t, int submesh) { tris = new List<int>(t); }
        public void SetUVs(int channel, List<Vector3> uv) { uvs[channel] = uv.ConvertAll(v => new Vector4(v.x, v.y, v.z, 0)); }
        public void SetUVs(int channel, List<Vector4> uv) { uvs[channel] = new List<Vector4>(uv); }

        public void GetUVs(int channel, List<Vector4> into)
        {
            into.Clear();
            List<Vector4> uv;
            if (uvs.TryGetValue(channel, out uv)) into.AddRange(uv);
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>
        /// This renderer's own copy of its material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
        }

        internal override Component cloneFor(GameObject owner)
        {
            Renderer copy = (Renderer)base.cloneFor(owner);
            copy.ownMaterial = false;
            return copy;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Color GetColor(string property)
        {
            Color c;
            return colors.TryGetValue(property, out c) ? c : new Color(0, 0, 0, 0);
        }

        public void SetColor(string property, Color c) { colors[property] = c; }

        public float GetFloat(string property)
        {
            float f;
            return floats.TryGetValue(property, out f) ? f : 0;
        }

        public void SetFloat(string property, float f) { floats[property] = f; }

        public void SetTexture(string property, Texture t) { textures[property] = t; }
    }

    public enum TextureFormat { RGBA32 = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    /// <summary>
    /// RGBA32 pixels, rows from the bottom as in Unity.
    /// </summary>
    public class Texture2D : Texture
    {
        public int width, height;
        Color32[] pixels;

        /// <summary>
        /// format and mipChain are ignored; pixels are always Color32.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }

        /// <summary>
        /// Does nothing here; in Unity it uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] GetRawTextureData()
        {
            byte[] raw = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                raw[i * 4] = pixels[i].r; raw[i * 4 + 1] = pixels[i].g; raw[i * 4 + 2] = pixels[i].b; raw[i * 4 + 3] = pixels[i].a;
            }
            return raw;
        }

        public void LoadRawTextureData(byte[] raw)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(raw[i * 4], raw[i * 4 + 1], raw[i * 4 + 2], raw[i * 4 + 3]);
        }
    }

    public class Sprite : Object { }

    public class Animation : Component
    {
        /// <summary>
        /// The clip last faded to; the host shows it in place of drawing the model.
        /// </summary>
        public string playing;

        /// <summary>
        /// Switches at once and ignores fadeLength and whether the clip exists; Unity blends over
        /// fadeLength seconds.
        /// </summary>
        public void CrossFade(string clip, float fadeLength) { playing = clip; }
    }

    public class Camera : Component
    {
        /// <summary>
        /// The first object made with a Camera, active or not; Unity returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return GameObject.all.Find(o => o.GetComponent<Camera>() != null)?.GetComponent<Camera>(); } }

        public float fieldOfView = 60;

        /// <summary>
        /// A ray from the camera through a viewport point; (0.5, 0.5) is straight ahead.
        /// </summary>
        public Ray ViewportPointToRay(Vector3 p)
        {
            // The same spread is used for x and y, so the view is square; Unity scales x by the
            // aspect ratio.
            float t = (float)Math.Tan(fieldOfView * Math.PI / 360.0) * 2;
            return new Ray(transform.position, transform.rotation * new Vector3((p.x - 0.5f) * t, (p.y - 0.5f) * t, 1));
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
