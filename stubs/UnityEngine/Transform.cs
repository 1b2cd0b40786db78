// Stands in for the Unity engine: Transform (local values kept, world values computed from the parent chain).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform par;
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => par is null ? lp : par.TransformPoint(lp);
			set => lp = par is null ? value : par.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => par is null ? lr : par.rotation * lr;
			set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);
		public Matrix4x4 localToWorldMatrix => par is null ? Matrix4x4.TRS(lp, lr, ls) : par.localToWorldMatrix * Matrix4x4.TRS(lp, lr, ls);
		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
		public Vector3 TransformPoint(Vector3 p) { p = lr * new Vector3(ls.x * p.x, ls.y * p.y, ls.z * p.z) + lp; return par is null ? p : par.TransformPoint(p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (!(par is null)) p = par.InverseTransformPoint(p);
			p = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(D(p.x, ls.x), D(p.y, ls.y), D(p.z, ls.z));
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public Transform parent { get => par; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == par) return;
			for (var t = p; t != null; t = t.par) if (t == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			bool was = gameObject != null && gameObject.activeInHierarchy;
			par?.children.Remove(this);
			par = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				if (p != null) { var s = p.lossyScale; ls = new Vector3(D(ws.x, s.x), D(ws.y, s.y), D(ws.z, s.z)); } else ls = ws;
			}
			if (gameObject != null && was != gameObject.activeInHierarchy) Engine.Refresh(gameObject);
		}
		static float D(float a, float b) => b == 0 ? a : a / b;
		internal void Detach() { par?.children.Remove(this); par = null; }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.par) if (t == p) return true; return false; }
		public Transform root { get { var t = this; while (t.par != null) t = t.par; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform f = null;
				foreach (var c in t.children) if (c.name == part) { f = c; break; }
				if (f == null) return null;
				t = f;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);
	}
}
