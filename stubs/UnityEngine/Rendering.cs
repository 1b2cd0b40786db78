// Stands in for the Unity engine: cameras (real screen/world conversion), renderers, materials, shaders, render
// textures. Nothing is drawn; state is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		[NonSerialized] float asp = -1;

		static Camera mainCam;
		public static Camera main => mainCam != null && mainCam.isActiveAndEnabled && mainCam.CompareTag("MainCamera") ? mainCam : mainCam = Live().FirstOrDefault(c => c.CompareTag("MainCamera"));
		public static Camera[] allCameras => Live().OrderBy(c => c.depth).ToArray();
		static IEnumerable<Camera> Live() => Engine.Find(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled);

		public float aspect { get => asp > 0 ? asp : (float)pixelWidth / Math.Max(1, pixelHeight); set => asp = value; }
		public Rect pixelRect
		{
			get { float w = targetTexture?.width ?? Screen.width, h = targetTexture?.height ?? Screen.height; return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h); }
			set { float w = Screen.width, h = Screen.height; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		/// <summary>
		/// Render does nothing in this stub, unlike Unity, where it draws the camera's view into
		/// its target.
		/// </summary>
		public void Render() { }

		float HalfHeight(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeight(v.z);
			var local = new Vector3((v.x * 2 - 1) * hh * aspect, (v.y * 2 - 1) * hh, v.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeight(l.z);
			if (hh == 0) hh = 1e-6f;
			return new Vector3(l.x / (hh * aspect) * 0.5f + 0.5f, l.y / hh * 0.5f + 0.5f, l.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { var r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(v.x * r.width + r.x, v.y * r.height + r.y, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material[] sharedMaterials = new Material[0];
		public Material sharedMaterial
		{
			get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}
		[NonSerialized] bool own;
		// As in Unity, reading .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!own && sharedMaterial != null) { var m = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; sharedMaterial = m; own = true; }
				else if (sharedMaterial == null) { sharedMaterial = new Material((Shader)null) { name = "Default-Material (Instance)" }; own = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; own = false; }
		}
		/// <summary>
		/// This base bounds is always a zero-size box at the transform's position, unlike Unity,
		/// where a renderer's bounds enclose what it draws, such as its mesh.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				var b = sprite.bounds;
				var m = transform.localToWorldMatrix;
				var r = new Bounds(m.MultiplyPoint3x4(b.min), Vector3.zero);
				for (int i = 1; i < 8; i++) r.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? b.max.x : b.min.x, (i & 2) != 0 ? b.max.y : b.min.y, (i & 4) != 0 ? b.max.z : b.min.z)));
				return r;
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Shader : Object
	{
		/// <summary>
		/// This stub always reports a shader as supported, unlike Unity, which reports whether it
		/// can run on the current graphics device.
		/// </summary>
		public bool isSupported => true;
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = -1;
		[NonSerialized] Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); name = source.name; }
		internal override Object CloneAsset() => new Material(this);
		T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string n, Color v) => props[n] = v;
		public Color GetColor(string n) => Get(n, Color.white);
		public void SetVector(string n, Vector4 v) => props[n] = v;
	}

	public enum RenderTextureFormat { Default = 7 }

	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		[NonSerialized] bool created;
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) => new RenderTexture(width, height, depthBuffer, format);
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.created = false; }
		public bool IsCreated() => created;
		public void DiscardContents() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Neither Blit overload copies anything in this stub, unlike Unity, which copies the
		/// source into the destination, through the material when one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}
}
