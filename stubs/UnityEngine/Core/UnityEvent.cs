// Stands in for Unity's engine: events with listeners added in code.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		// Listeners added while a scene builder runs count as wired in the scene: Instantiate keeps them,
		// and RemoveListener/RemoveAllListeners leave them, as Unity does with persistent listeners.
		internal readonly List<(System.Delegate call, bool wired)> listeners = new List<(System.Delegate, bool)>();

		public void RemoveAllListeners() => listeners.RemoveAll(l => !l.wired);

		internal void Add(System.Delegate call) => listeners.Add((call, StandIn.Engine.building > 0));

		internal void Remove(System.Delegate call)
		{
			int i = listeners.FindIndex(l => !l.wired && Equals(l.call, call));
			if (i >= 0) listeners.RemoveAt(i);
		}

		// A listener's exception is logged and the others still run.
		internal void Raise(System.Action<System.Delegate> call)
		{
			foreach ((System.Delegate d, bool wired) in listeners.ToArray())
			{
				try { call(d); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}
	}

	[System.Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke() => Raise(d => ((UnityAction)d)());
	}

	[System.Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		public void Invoke(T0 arg0) => Raise(d => ((UnityAction<T0>)d)(arg0));
	}

	[System.Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1) => Raise(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
	}
}
