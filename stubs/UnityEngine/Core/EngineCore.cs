// Stands in for Unity's engine: the object registry, the script lifecycle, Destroy, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
	public static partial class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Component> fixedUpdaters = new List<Component>(), updaters = new List<Component>(), lateUpdaters = new List<Component>();
		static readonly List<Component> startQueue = new List<Component>();
		static readonly List<ScriptableObject> deferredAssets = new List<ScriptableObject>();
		static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static bool anyDestroyed;
		// While a scene builder runs, scripts get no messages and listeners added count as wired in the scene.
		internal static int building;
		internal static bool inFrame;

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double at;
			public float repeat;
		}

		internal static void Register(Component c)
		{
			ScriptMessages m = c.m_Messages = ScriptMessages.Of(c.GetType());
			components.Add(c);
			if (m.FixedUpdate != null) fixedUpdaters.Add(c);
			if (m.Update != null) updaters.Add(c);
			if (m.LateUpdate != null) lateUpdaters.Add(c);
		}

		// Components of that type on active objects in the scene, in the order they were made.
		internal static IEnumerable<T> LiveComponents<T>()
		{
			for (int i = 0; i < components.Count; i++)
				if (components[i] is T t && !components[i].m_Destroyed && components[i].m_GameObject.activeInHierarchy) yield return t;
		}

		// Sends Awake, OnEnable or OnDisable to match the component's state (first active, switched on, off).
		internal static void Sync(Component c)
		{
			if (building > 0 || c.m_Destroyed) return;
			GameObject go = c.m_GameObject;
			bool live = go.activeInHierarchy;
			if (live && !c.m_Awoken)
			{
				c.m_Awoken = true;
				ScriptMessages.Send(c, c.m_Messages.Awake);
				if (c.m_Destroyed) return;
				live = go.activeInHierarchy;
			}
			bool on = live && c.IsSwitchedOn;
			if (on && !c.m_EnabledSent)
			{
				c.m_EnabledSent = true;
				if (!c.m_Started) startQueue.Add(c);
				ScriptMessages.Send(c, c.m_Messages.OnEnable);
			}
			else if (!on && c.m_EnabledSent)
			{
				c.m_EnabledSent = false;
				ScriptMessages.Send(c, c.m_Messages.OnDisable);
			}
			if (!live && c is MonoBehaviour mb) StopCoroutines(mb, null);
		}

		internal static void Sync(GameObject go)
		{
			if (building > 0 || go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) Sync(c);
			foreach (Transform t in go.transform.m_Children.ToArray()) Sync(t.m_GameObject);
		}

		internal static void Wake(ScriptableObject so)
		{
			if (building > 0) { deferredAssets.Add(so); return; }
			if (so.m_Awoken || so.m_Destroyed) return;
			so.m_Awoken = true;
			ScriptMessages m = ScriptMessages.Of(so.GetType());
			ScriptMessages.Send(so, m.Awake);
			ScriptMessages.Send(so, m.OnEnable);
		}

		// The lifecycle of what a builder made: assets first, then every active object in the scene.
		static void WakeAll()
		{
			foreach (ScriptableObject so in deferredAssets.ToArray()) Wake(so);
			deferredAssets.Clear();
			foreach (GameObject root in roots.ToArray()) Sync(root);
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				Component[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (Component c in batch)
				{
					if (c.m_Destroyed || !c.m_EnabledSent || c.m_Started) continue;
					c.m_Started = true;
					ScriptMessages.Send(c, c.m_Messages.Start);
				}
			}
		}

		static void RunPhase(List<Component> list, Func<ScriptMessages, System.Reflection.MethodInfo> pick)
		{
			foreach (Component c in list.ToArray())
				if (!c.m_Destroyed && c.m_EnabledSent && c.m_Started) ScriptMessages.Send(c, pick(c.m_Messages));
		}

		internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, Time.s_Time + t));

		static void RunDestroys()
		{
			if (destroys.Count == 0) return;
			double now = Time.s_Time;
			List<(Object obj, double at)> due = destroys.FindAll(d => d.at <= now);
			destroys.RemoveAll(d => d.at <= now);
			foreach ((Object obj, double at) d in due) DestroyNow(d.obj, false);
		}

		internal static void DestroyNow(Object o, bool immediate)
		{
			if (!o) return;
			anyDestroyed = true;
			switch (o)
			{
				case GameObject go:
					List<Component> all = new List<Component>();
					Gather(go, all);
					foreach (Component c in all)
						if (c.m_EnabledSent) { c.m_EnabledSent = false; ScriptMessages.Send(c, c.m_Messages.OnDisable); }
					foreach (Component c in all)
						if (c.m_Awoken) ScriptMessages.Send(c, c.m_Messages.OnDestroy);
					if (go.m_Destroyed) return;
					go.transform.Detach();
					foreach (Component c in all) { c.m_Destroyed = true; c.m_GameObject.m_Destroyed = true; }
					break;
				case Transform t:
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					break;
				case Component c:
					if (c.m_EnabledSent) { c.m_EnabledSent = false; ScriptMessages.Send(c, c.m_Messages.OnDisable); }
					if (c.m_Awoken) ScriptMessages.Send(c, c.m_Messages.OnDestroy);
					c.m_Destroyed = true;
					c.m_GameObject.m_Components.Remove(c);
					break;
				case ScriptableObject so:
					ScriptMessages m = ScriptMessages.Of(so.GetType());
					if (so.m_Awoken) { ScriptMessages.Send(so, m.OnDisable); ScriptMessages.Send(so, m.OnDestroy); }
					so.m_Destroyed = true;
					break;
				default:
					o.m_Destroyed = true;
					break;
			}
		}

		static void Gather(GameObject go, List<Component> all)
		{
			all.AddRange(go.m_Components);
			foreach (Transform t in go.transform.m_Children) Gather(t.m_GameObject, all);
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat) =>
			invokes.Add(new Invocation { owner = owner, name = name, at = Time.s_Time + time, repeat = repeat });

		internal static void CancelInvokes(MonoBehaviour owner, string name) =>
			invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));

		internal static bool IsInvoking(MonoBehaviour owner, string name) =>
			invokes.Exists(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));

		// Invokes run while their script lives, even when it is disabled or its object inactive, as in Unity.
		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv)) continue;
				if (!inv.owner) { invokes.Remove(inv); continue; }
				if (inv.at > Time.s_Time) continue;
				if (inv.repeat > 0f) inv.at += inv.repeat;
				else invokes.Remove(inv);
				System.Reflection.MethodInfo m = ScriptMessages.FindMethod(inv.owner.GetType(), inv.name);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
				else ScriptMessages.Send(inv.owner, m);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
			co.m_Stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine co in coroutines)
				if (ReferenceEquals(co.m_Owner, owner) && (match == null || match(co))) co.m_Done = true;
		}

		// Runs the coroutine to its next yield; a yielded IEnumerator runs nested, and the coroutine goes on when it ends.
		static void Step(Coroutine co)
		{
			co.m_Wait = null;
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_Done = true; return; }
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) co.m_Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
				co.m_Wait = y;
				co.m_WaitFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.m_WaitUntil = Time.s_Time + w.m_Seconds;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (!co.m_Owner) { co.m_Done = true; continue; }
				object w = co.m_Wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || co.m_WaitFrame >= Time.frameCount) ready = false;
				else if (w is WaitForSeconds) ready = Time.s_Time >= co.m_WaitUntil;
				else if (w is Coroutine other) ready = other.m_Done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = true;
				if (ready) Step(co);
			}
		}

		// Drops what has been destroyed or has ended from the engine's lists.
		static void Compact()
		{
			coroutines.RemoveAll(c => c.m_Done);
			if (!anyDestroyed) return;
			anyDestroyed = false;
			Predicate<Component> gone = c => c.m_Destroyed;
			components.RemoveAll(gone);
			fixedUpdaters.RemoveAll(gone);
			updaters.RemoveAll(gone);
			lateUpdaters.RemoveAll(gone);
		}
	}
}
