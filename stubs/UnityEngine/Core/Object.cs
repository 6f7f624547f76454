// Stands in for Unity's engine: the base of every engine object, with Unity's null, Destroy, Instantiate and Find.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;

		[NonSerialized] internal int m_Id = NewId();
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] internal string m_Name = "";

		internal static int NewId() => ++lastId;

		public string name
		{
			get => this is Component c ? c.gameObject?.m_Name : m_Name;
			set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
		}

		public int GetInstanceID() => m_Id;

		public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.m_Destroyed, yNull = y is null || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !(exists is null) && !exists.m_Destroyed;

		public override bool Equals(object other) => other is Object o ? this == o : other is null && m_Destroyed;
		public override int GetHashCode() => m_Id;

		// Takes effect at the end of the frame, or t seconds of game time later.
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!obj) return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			Engine.DestroyNow(obj, true);
		}

		// Keeps the root object that holds obj across scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Engine.LiveComponents<Component>())
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T found in Engine.LiveComponents<T>()) return found;
			return null;
		}

		/// <summary>
		/// Only live components are searched here, so GameObject gives an empty array, while
		/// Unity's FindObjectsOfType returns loaded GameObjects too.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return new List<T>(Engine.LiveComponents<T>()).ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, default, default);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, default, default);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);
	}
}
