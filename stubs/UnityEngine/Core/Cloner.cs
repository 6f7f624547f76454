// Stands in for Unity's engine: Instantiate's copy of an object, its hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>
	/// Values are copied by reflection over the live objects rather than through a serialized form,
	/// so runtime types are kept. A derived object in a base-typed field keeps its type and extra
	/// fields, where Unity without SerializeReference keeps only the declared type's fields.
	/// </summary>
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		public static Object Clone(Object original, Transform parent, bool setWorld, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source != null)
			{
				GameObject copy = CopyTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
				copy.m_Name = source.m_Name + "(Clone)";
				Transform t = copy.transform;
				if (!setWorld && parent == null && source.transform.m_Parent != null)
				{
					setWorld = true;
					position = source.transform.position;
					rotation = source.transform.rotation;
				}
				if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
				else Engine.roots.Add(copy);
				if (setWorld) { t.position = position; t.rotation = rotation; }
				Engine.Sync(copy);
				return map[original];
			}
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				map[so] = copy;
				CopyFields(so, copy, map, 0);
				copy.m_Name = so.m_Name + "(Clone)";
				Engine.Wake(copy);
				return copy;
			}
			// Other assets (materials, sprites, ...): a copy of every field, with collections of their own.
			Object clone = (Object)memberwiseClone.Invoke(original, null);
			clone.m_Id = Object.NewId();
			clone.m_Name = original.m_Name + "(Clone)";
			foreach (FieldInfo f in AllFields(clone.GetType()))
			{
				object v = f.GetValue(clone);
				if (v is Array a) f.SetValue(clone, a.Clone());
				else if (v != null && v.GetType().Namespace == "System.Collections.Generic") f.SetValue(clone, Activator.CreateInstance(v.GetType(), v));
			}
			return clone;
		}

		// New objects and components (their field initialisers run), mapped from the originals; not yet in the scene.
		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(source.m_Name, false);
			g.m_Tag = source.m_Tag;
			g.layer = source.layer;
			g.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = g;
			if (source.transform is RectTransform) Transform.MakeRect(g.transform);
			map[source.transform] = g.transform;
			for (int i = 1; i < source.m_Components.Count; i++)
			{
				Component sc = source.m_Components[i];
				Component cc = (Component)Activator.CreateInstance(sc.GetType(), true);
				cc.m_GameObject = g;
				g.m_Components.Add(cc);
				Engine.Register(cc);
				map[sc] = cc;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				Transform ct = CopyTree(child.m_GameObject, map).transform;
				ct.m_Parent = g.transform;
				g.transform.m_Children.Add(ct);
			}
			return g;
		}

		static List<FieldInfo> AllFields(Type type)
		{
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) list.AddRange(t.GetFields(Fields));
			return list;
		}

		// The engine's own types keep all their state; the game's keep what Unity serializes:
		// public or [SerializeField] fields of serializable types.
		static List<FieldInfo> SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out List<FieldInfo> list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = IsStandIn(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!standIn && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
					list.Add(f);
				}
			}
			return fieldCache[type] = list;
		}

		static bool IsStandIn(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine.") || t.Namespace == "TMPro");

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || t.Namespace == "System" || (t.Namespace ?? "").StartsWith("System.")) return false;
			return IsStandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
		}

		// References into the copied hierarchy point to the copies; plain serializable classes and structs, arrays and lists are copied.
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null plain-class field stays null in the copy, whereas Unity's serializer gives
			// such a field a new instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = v.GetType();
			// Past ten levels of nesting, the value is shared with the original rather than
			// copied, where Unity stops serializing at that depth.
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && (IsStandIn(t) || !Serializable(t))) || depth > 10) return v;
			if (v is UnityEventBase e) return CopyEvent(e, map);
			if (v is Array a)
			{
				if (a.Rank != 1) return a.Clone();
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) c.Add(CopyValue(item, map, depth + 1));
				return c;
			}
			if (t.Namespace == "System.Collections.Generic") return Activator.CreateInstance(t, v);
			if (!Serializable(t) || typeof(Delegate).IsAssignableFrom(t)) return v;
			object copy;
			try { copy = Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}

		// A new event holding the listeners wired in the scene, pointed at the copies where they belong to the copied hierarchy.
		static UnityEventBase CopyEvent(UnityEventBase e, Dictionary<Object, Object> map)
		{
			UnityEventBase c = (UnityEventBase)Activator.CreateInstance(e.GetType(), true);
			foreach ((Delegate call, bool wired) in e.listeners)
			{
				if (!wired) continue;
				Delegate d = call.Target is Object target && map.TryGetValue(target, out Object mapped)
					? Delegate.CreateDelegate(call.GetType(), mapped, call.Method) : call;
				c.listeners.Add((d, true));
			}
			return c;
		}
	}
}
