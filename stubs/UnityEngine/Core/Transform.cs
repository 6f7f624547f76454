// Stands in for Unity's engine: the hierarchy, with local position, rotation and scale composed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		/// <summary>
		/// Setting forward here turns the shortest arc from world forward, so the roll can differ;
		/// Unity sets the rotation with Quaternion.LookRotation(value), which keeps world up.
		/// </summary>
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.FromToRotation(Vector3.forward, value); }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);

		public void Translate(Vector3 translation) => position += rotation * translation;

		public Transform parent { get => m_Parent; set => SetParent(value, true); }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			for (Transform t = parent; t != null; t = t.m_Parent)
				if (t == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Detach();
			m_Parent = parent;
			if (parent == null) Engine.roots.Add(m_GameObject);
			else parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.Sync(m_GameObject);
		}

		// Takes the object out of its parent's children, or out of the scene roots.
		internal void Detach()
		{
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else Engine.roots.Remove(m_GameObject);
			m_Parent = null;
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int index) => m_Children[index];

		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

		// A child by name, or a path of names ("Panel/Button"); inactive ones too.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_Children)
					if (c.m_GameObject.m_Name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == parent) return true;
			return false;
		}

		List<Transform> Siblings => m_Parent != null ? m_Parent.m_Children : null;

		public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? Engine.roots.IndexOf(m_GameObject);
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public void SetSiblingIndex(int index)
		{
			// Root objects are left in place here; Unity reorders them among the scene's roots.
			if (Siblings == null) return;
			Siblings.Remove(this);
			Siblings.Insert(Math.Max(0, Math.Min(index, Siblings.Count)), this);
		}

		// Swaps t for a RectTransform with the same place in the hierarchy and the same values.
		internal static RectTransform MakeRect(Transform t)
		{
			RectTransform rt = new RectTransform();
			rt.m_GameObject = t.m_GameObject;
			rt.m_LocalPosition = t.m_LocalPosition;
			rt.m_LocalRotation = t.m_LocalRotation;
			rt.m_LocalScale = t.m_LocalScale;
			rt.m_Parent = t.m_Parent;
			rt.m_Children = t.m_Children;
			foreach (Transform c in rt.m_Children) c.m_Parent = rt;
			if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(t)] = rt;
			t.m_GameObject.m_Components[0] = rt;
			t.m_Destroyed = true;
			Engine.Register(rt);
			return rt;
		}
	}
}
