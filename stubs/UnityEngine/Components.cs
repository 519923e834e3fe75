// Stand-in for the Unity engine (UnityEngine.dll): renderers, meshes with blend shapes,
// materials, textures, cameras, colliders and raycasts, animations, fonts, the canvas and the
// immediate-mode GUI. Nothing is drawn: state is kept so scripts can read it back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        bool ownMaterial;
        /// <summary>
        /// The first read gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = new Material(sharedMaterial); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        internal override void AfterClone() { ownMaterial = false; }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        float[] weights = new float[0];
        public Transform[] bones = new Transform[0];
        public float GetBlendShapeWeight(int index)
        {
            return index < weights.Length ? weights[index] : 0;
        }
        public void SetBlendShapeWeight(int index, float value)
        {
            if (sharedMesh == null || index < 0 || index >= sharedMesh.blendShapeCount) throw new ArgumentException("Index out of bounds: blend shape " + index);
            if (weights.Length < sharedMesh.blendShapeCount) Array.Resize(ref weights, sharedMesh.blendShapeCount);
            weights[index] = value;
        }
    }

    public class Mesh : Object
    {
        List<string> shapes = new List<string>();
        public int blendShapeCount => shapes.Count;
        public string GetBlendShapeName(int index) { return shapes[index]; }
        /// <summary>
        /// -1 when the mesh has no shape of that name.
        /// </summary>
        public int GetBlendShapeIndex(string name) { return shapes.IndexOf(name); }
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!shapes.Contains(shapeName)) shapes.Add(shapeName);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public void Apply() { }
        internal void Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Takes a PNG's width and height from its header; the pixels are left blank.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Only PNG data is accepted here, going by its signature letters; Unity's LoadImage
            // also reads JPG and decodes the pixels into the texture.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            tex.Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }
        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

        /// <summary>
        /// A PNG of the texture's size, every pixel transparent.
        /// </summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var raw = new MemoryStream();
            // The texture's stored pixels are never read: each row is a zero filter byte followed
            // by zeros, whereas Unity encodes the pixels the texture holds.
            for (int y = 0; y < tex.height; y++) raw.Write(new byte[1 + tex.width * 4], 0, 1 + tex.width * 4);
            byte[] rawBytes = raw.ToArray();
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(rawBytes, 0, rawBytes.Length);
            uint a = 1, b = 0;
            foreach (byte x in rawBytes) { a = (a + x) % 65521; b = (b + a) % 65521; }
            WriteInt(z, (b << 16) | a);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new MemoryStream();
            WriteInt(ihdr, (uint)tex.width); WriteInt(ihdr, (uint)tex.height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteInt(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, (uint)data.Length);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, ~crc);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are dropped in this stub; a Unity sprite keeps them as its rect and
        /// pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() != null) return t.gameObject.GetComponent<Rigidbody>();
                return null;
            }
        }
        /// <summary>
        /// The collider's box in world space, centre and size; rotation is not taken into account.
        /// </summary>
        internal virtual void Box(out Vector3 center, out Vector3 size) { center = transform.position; size = Vector3.zero; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override void Box(out Vector3 c, out Vector3 s) { c = transform.TransformPoint(center); s = Vector3.Scale(size, transform.lossyScale); }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public Vector3 center = Vector3.zero;
        internal override void Box(out Vector3 c, out Vector3 s) { c = transform.TransformPoint(center); s = new Vector3(radius * 2, height, radius * 2); }
    }



    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// The rigidbody's transform when the collider has one, else the collider's.
        /// </summary>
        public Transform transform => collider == null ? null : rigidbody != null ? rigidbody.transform : collider.transform;
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled collider of an active object, on a layer in the mask, that the ray
        /// meets within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 center, size;
                c.Box(out center, out size);
                float t;
                if (Slab(origin, dir, center - size / 2, center + size / 2, out t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, distance = t, point = origin + dir * t };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-8f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            // A ray that starts inside a box hits it at distance 0 here, whereas Unity's
            // Physics.Raycast does not report a collider that the ray starts inside.
            t = near;
            return true;
        }
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;
    }

    /// <summary>
    /// Named clips; the one played stays playing until Stop or another Play.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
        public bool isPlaying => states.Any(s => s.enabled);

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { name = newName, clip = clip });
            if (this.clip == null) this.clip = clip;
        }
        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }
        public int GetClipCount() { return states.Count; }
        public AnimationClip GetClip(string name) { return this[name]?.clip; }

        /// <summary>
        /// False when there is no clip of that name.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in states) s.enabled = false;
            state.enabled = true;
            return true;
        }
        /// <summary>
        /// Switches at once with no blend in this stub; Unity's CrossFade fades the new clip in
        /// over a time, 0.3 seconds by default.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
        public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
        internal override void AfterClone()
        {
            states = states.Select(s => new AnimationState { name = s.name, clip = s.clip }).ToList();
        }
    }

    /// <summary>
    /// The clips an animator can play; the stand-in lets the host set them.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        AnimationClip current;

        /// <summary>
        /// Plays the controller's clip of that name; an unknown name is logged and changes nothing.
        /// </summary>
        public void Play(string stateName)
        {
            // Matches a clip's name in the controller's clip list, whereas Unity looks up a state
            // of the controller by name, and a state's name need not be its clip's name.
            AnimationClip c = runtimeAnimatorController?.animationClips.FirstOrDefault(x => x != null && x.name == stateName);
            if (c == null) Debug.LogError("Animator.Play: State could not be found: " + stateName);
            else current = c;
        }
        /// <summary>
        /// layerIndex is ignored in this stub: the clip last played is given for any layer, unlike
        /// Unity, which reports the clips of that layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current, weight = 1 } };
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    /// <summary>
    /// Labels drawn in a frame are kept in Engine.Labels for the host to show.
    /// </summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Only the text is kept; the position and GUI.color are ignored, where Unity draws the
        /// label at that position.
        /// </summary>
        public static void Label(Rect position, string text) { Engine.Labels.Add(text); }
    }

    public class AssetBundleRequest
    {
        public Object asset;
    }

    /// <summary>
    /// Compiles only: no bundle can be read here.
    /// </summary>
    public class AssetBundle : Object
    {
        /// <summary>
        /// Always null in this stub, where Unity loads the bundle from the file.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) { return null; }
        /// <summary>
        /// The request's asset stays null, where Unity's request loads the named asset from the
        /// bundle.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(); }
    }
}
