// Stands in for the Unity engine: Resources (text files under <AssetsFolder>/Resources, prefabs and assets from
// host builders, placeholders for art and sound) and the asset types TextAsset, Sprite, Texture, Texture2D, Mesh.
//
// Sprite sheets: LoadAll<Sprite>(path) gives one blank Sprite per line of the file Resources/<path>.sprites
// (a plain list of sprite names), or one per file in the folder Resources/<path>, or else one Sprite named after
// the path. Any other asked Sprite/Texture/AudioClip/Material comes back as a blank placeholder with the asked name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> prefabs = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Func<string, GameObject>> folders = new Dictionary<string, Func<string, GameObject>>();
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] images = { ".png", ".jpg", ".jpeg", ".psd", ".tga" }, sounds = { ".wav", ".mp3", ".ogg" };
		internal static void Reset() { prefabs.Clear(); folders.Clear(); cache.Clear(); }
		static string Root => Path.Combine(EngineHost.AssetsFolder, "Resources");
		static string Norm(string p) => p.Replace('\\', '/').Trim('/');

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			path = Norm(path);
			string key = path + "|" + type.FullName;
			if (cache.TryGetValue(key, out var hit) && hit) return hit;
			Object o = Asset(path, type) ?? FromFile(FileFor(path), type, path);
			// A missing Sprite, Texture, Texture2D, AudioClip or Material comes back as a blank
			// placeholder named after the path, unlike Unity, which returns null for an asset it
			// cannot find.
			if (o == null && Placeholder(type)) o = Make(type, Path.GetFileName(path));
			if (o != null) cache[key] = o;
			return o;
		}

		static Object Asset(string path, Type type)
		{
			if (!prefabs.TryGetValue(path, out var b))
			{
				int i = path.LastIndexOf('/');
				if (!folders.TryGetValue(i < 0 ? "" : path.Substring(0, i), out var fb)) return null;
				string n = path.Substring(i + 1);
				prefabs[path] = b = () => fb(n);
			}
			string key = path + "|";
			if (!cache.TryGetValue(key, out var o) || !o)
			{
				Engine.templateDepth++;
				try { o = b(); } finally { Engine.templateDepth--; }
				if (o == null) return null;
				if (o.name == "") o.name = Path.GetFileName(path);
				cache[key] = o;
			}
			if (type.IsInstanceOfType(o)) return o;
			return o is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
		}

		static string FileFor(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path)), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
		}

		static Object FromFile(string file, Type type, string path)
		{
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
			Type kind = images.Contains(ext) ? typeof(Texture2D) : sounds.Contains(ext) ? typeof(AudioClip) : ext == ".sprites" ? null : typeof(TextAsset);
			if (kind == typeof(TextAsset) && type.IsAssignableFrom(kind)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
			if (kind == typeof(Texture2D) && typeof(Sprite).IsAssignableFrom(type)) return Make(typeof(Sprite), name);
			if (kind != null && type.IsAssignableFrom(kind)) return Make(kind, name);
			return null;
		}

		static bool Placeholder(Type t) => t == typeof(Sprite) || t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(AudioClip) || t == typeof(Material);
		static Object Make(Type t, string name)
		{
			// A placeholder texture is always 100 by 100 and holds no pixels, even when it stands
			// for an image file, unlike Unity, which gives the image's own size and content.
			Object o = t == typeof(Sprite) ? Sprite.Blank() : t == typeof(Texture) || t == typeof(Texture2D) ? new Texture2D(100, 100)
				: t == typeof(AudioClip) ? new AudioClip() : t == typeof(Material) ? new Material((Shader)null) : null;
			if (o != null) o.name = name;
			return o;
		}

		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path, Type type)
		{
			path = Norm(path);
			var r = new List<Object>();
			string dir = Path.Combine(Root, path), prefix = path.Length == 0 ? "" : path + "/";
			foreach (var p in prefabs.Keys.Where(k => k.StartsWith(prefix) || k == path).OrderBy(k => k).ToList())
			{
				var o = Load(p, type);
				if (o != null) r.Add(o);
			}
			if (Directory.Exists(dir))
			{
				foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f))
				{
					string rel = Norm(Path.GetRelativePath(Root, f));
					rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					if (prefabs.ContainsKey(rel)) continue;
					var o = FromFile(f, type, rel);
					if (o != null) r.Add(o);
				}
			}
			else if (typeof(Sprite).IsAssignableFrom(type) && type != typeof(Object))
			{
				string sheet = Path.Combine(Root, path + ".sprites");
				if (File.Exists(sheet))
					foreach (var n in File.ReadAllLines(sheet).Select(l => l.Trim()).Where(l => l.Length > 0)) r.Add(Make(typeof(Sprite), n));
				else r.Add(Load(path, typeof(Sprite)));
			}
			return r.ToArray();
		}

		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		/// <summary>
		/// The load here runs at once and the request is already done, unlike Unity, which loads in
		/// the background and completes later.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1 };
		/// <summary>
		/// Nothing is unloaded in this stub and the operation is done at once, unlike Unity, which
		/// frees unreferenced assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
		public static Object[] FindObjectsOfTypeAll(Type type) => Engine.Find(type, true).Concat(cache.Values.Where(o => o && type.IsInstanceOfType(o) && !(o is GameObject))).Distinct().ToArray();
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public enum FilterMode { Bilinear = 1 }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }
		/// <summary>
		/// ReadPixels and Apply do nothing in this stub, unlike Unity, which copies pixels from the
		/// active render target and uploads changes to the graphics device.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
		internal static Sprite Blank() => Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}

	public sealed class Mesh : Object { }
}
