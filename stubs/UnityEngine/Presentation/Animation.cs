// Stands in for Unity's engine: the Animator, keeping its parameters and its state. The controller asset can't be had:
// the host gives an animator a placeholder controller (UnityEngine.StandIn.Presentation): states with a blank clip of a
// fixed length and its animation event, and transitions on the parameters or at a clip's end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// A behaviour the host attached, as a controller would, to one state (or to every state when state is null).
		[Serializable]
		internal class StateBehaviour
		{
			public string state;
			public StateMachineBehaviour behaviour;

			internal bool Matches(int stateHash)
			{
				return behaviour != null && (state == null || StringToHash(state) == stateHash);
			}
		}

		// A state of the placeholder controller: its clip's length in seconds (0 holds), the event sent at the clip's end, and
		// the bool parameters its clip animates (off while it plays, on from its end).
		[Serializable]
		internal class State
		{
			public string name;
			public float length;
			public string animationEvent;
			public List<string> curves = new List<string>();
		}

		// A transition to a state (from any other state when from is null) taken when all its conditions hold:
		// "p" a trigger or bool that is set, "!p" a bool that is off, "p==n", "p>n", "p<n" an int or float, "end" the clip ended.
		[Serializable]
		internal class Transition
		{
			public string from;
			public string to;
			public string[] conditions;
		}

		[SerializeField] internal List<StateBehaviour> behaviours = new List<StateBehaviour>();
		[SerializeField] internal List<State> states = new List<State>();
		[SerializeField] internal List<Transition> transitions = new List<Transition>();
		[NonSerialized] readonly HashSet<int> _triggers = new HashSet<int>();
		[NonSerialized] float _stateTime;
		[NonSerialized] bool _eventSent;
		// The float parameters' default values, as a controller defines them.
		[SerializeField] internal List<string> floatNames = new List<string>();
		[SerializeField] internal List<float> floatDefaults = new List<float>();
		[NonSerialized] bool _ownBehaviours;
		readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
		readonly Dictionary<int, float> _weights = new Dictionary<int, float>();
		readonly Dictionary<int, AnimatorStateInfo> _states = new Dictionary<int, AnimatorStateInfo>();

		public static int StringToHash(string name)
		{
			unchecked
			{
				uint hash = 2166136261;
				foreach (char c in name) hash = (hash ^ c) * 16777619;
				return (int)hash;
			}
		}

		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool value; _bools.TryGetValue(id, out value); return value; }
		public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { _bools[id] = value; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { _triggers.Add(id); SetBool(id, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id)
		{
			float value;
			if (!_floats.TryGetValue(id, out value))
				for (int i = 0; i < floatNames.Count; i++)
					if (StringToHash(floatNames[i]) == id) value = floatDefaults[i];
			return value;
		}
		public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { _floats[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int value; _ints.TryGetValue(id, out value); return value; }
		public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { _ints[id] = value; }

		public float GetLayerWeight(int layerIndex)
		{
			float weight;
			return _weights.TryGetValue(layerIndex, out weight) ? weight : layerIndex == 0 ? 1f : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight) { _weights[layerIndex] = weight; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(StringToHash(stateName), layer, normalizedTime);
		}

		// Records the state; the behaviours attached to the old state get OnStateExit, those of the new one OnStateEnter.
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (layer < 0) layer = 0;
			AnimatorStateInfo old;
			bool hadState = _states.TryGetValue(layer, out old);
			var info = new AnimatorStateInfo(stateNameHash, normalizedTime > 0f ? normalizedTime : 0f);
			_states[layer] = info;
			if (layer == 0) { _stateTime = 0f; _eventSent = false; }
			State entered = StateOf(stateNameHash);
			if (entered != null) foreach (string c in entered.curves) SetBool(c, false);
			foreach (var b in Behaviours())
			{
				if (hadState && b.Matches(old.shortNameHash)) b.behaviour.OnStateExit(this, old, layer);
				if (b.Matches(stateNameHash)) b.behaviour.OnStateEnter(this, info, layer);
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			_states.TryGetValue(layerIndex, out info);
			return info;
		}

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (var b in Behaviours()) if (b.behaviour is T) return (T)b.behaviour;
			return null;
		}

		// The controller starts again from its first state when the object is enabled, with its parameters cleared.
		void OnEnable()
		{
			if (states.Count == 0) return;
			_bools.Clear(); _ints.Clear(); _floats.Clear(); _triggers.Clear();
			_states.Remove(0);
			Play(states[0].name);
		}

		// The clip's time runs on; at its end the state's event is sent once; then the first transition whose conditions hold is taken.
		void Advance()
		{
			if (states.Count == 0) return;
			AnimatorStateInfo info;
			if (!_states.TryGetValue(0, out info)) { Play(states[0].name); return; }
			State state = StateOf(info.shortNameHash);
			_stateTime += Time.deltaTime;
			bool ended = state == null || _stateTime >= state.length;
			_states[0] = new AnimatorStateInfo(info.shortNameHash, state == null || state.length <= 0f ? 1f : _stateTime / state.length);
			if (ended && !_eventSent && state != null && state.animationEvent != null)
			{
				_eventSent = true;
				foreach (var script in GetComponents<MonoBehaviour>())
					StandIn.ScriptMessages.Send(script, StandIn.ScriptMessages.FindMethod(script.GetType(), state.animationEvent));
			}
			if (ended && state != null) foreach (string c in state.curves) SetBool(c, true);
			foreach (Transition t in transitions)
			{
				bool fromHere = t.from == null ? StringToHash(t.to) != info.shortNameHash : StringToHash(t.from) == info.shortNameHash;
				if (!fromHere || !Array.TrueForAll(t.conditions, c => Holds(c, ended))) continue;
				foreach (string c in t.conditions)
					if (_triggers.Remove(StringToHash(c))) SetBool(c, false);
				Play(t.to);
				return;
			}
		}

		State StateOf(int hash)
		{
			return states.Find(st => StringToHash(st.name) == hash);
		}

		bool Holds(string condition, bool ended)
		{
			if (condition == "end") return ended;
			if (condition.StartsWith("!")) return !GetBool(condition.Substring(1));
			foreach (string op in new[] { "==", ">", "<" })
			{
				int at = condition.IndexOf(op, StringComparison.Ordinal);
				if (at < 0) continue;
				int id = StringToHash(condition.Substring(0, at));
				float value = _ints.ContainsKey(id) ? GetInteger(id) : GetFloat(id);
				float n = float.Parse(condition.Substring(at + op.Length), System.Globalization.CultureInfo.InvariantCulture);
				return op == "==" ? value == n : op == ">" ? value > n : value < n;
			}
			return GetBool(condition);
		}

		void Update()
		{
			Advance();
			foreach (var state in new List<KeyValuePair<int, AnimatorStateInfo>>(_states))
				foreach (var b in Behaviours())
					if (b.Matches(state.Value.shortNameHash)) b.behaviour.OnStateUpdate(this, state.Value, state.Key);
		}

		// Each Animator runs its own copies of the behaviours, as Unity makes per instance.
		List<StateBehaviour> Behaviours()
		{
			if (!_ownBehaviours)
			{
				_ownBehaviours = true;
				behaviours = behaviours.ConvertAll(b => new StateBehaviour { state = b.state, behaviour = b.behaviour == null ? null : Instantiate(b.behaviour) });
			}
			return behaviours;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly int _hash;
		readonly float _normalizedTime;

		internal AnimatorStateInfo(int hash, float normalizedTime)
		{
			_hash = hash;
			_normalizedTime = normalizedTime;
		}

		public int shortNameHash { get { return _hash; } }
		public float normalizedTime { get { return _normalizedTime; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == _hash; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
