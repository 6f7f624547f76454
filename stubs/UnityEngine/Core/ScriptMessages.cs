// Stands in for Unity's engine: finds the messages (Awake, Update, ...) a script declares, once per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	internal sealed class ScriptMessages
	{
		static readonly Dictionary<Type, ScriptMessages> cache = new Dictionary<Type, ScriptMessages>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit,
			OnTriggerEnter2D, OnTriggerExit2D, OnCollisionEnter2D;

		public static ScriptMessages Of(Type type)
		{
			if (cache.TryGetValue(type, out ScriptMessages m)) return m;
			m = new ScriptMessages();
			foreach (FieldInfo f in typeof(ScriptMessages).GetFields())
				f.SetValue(m, FindMethod(type, f.Name, f.Name.Contains("2D") ? 1 : 0));
			cache[type] = m;
			return m;
		}

		// The most derived declaration of a method by name, whatever its access, below the engine's base classes.
		public static MethodInfo FindMethod(Type type, string name, int maxParameters = 0)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(Flags))
					if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= maxParameters) return mi;
			}
			return null;
		}

		// Calls the message if the object has it; an exception is logged, as Unity does, and the frame goes on.
		public static void Send(Object target, MethodInfo m, object arg = null)
		{
			if (m == null) return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}
	}
}
