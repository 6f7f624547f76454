// Stands in for Unity's engine: the Animator, keeping its parameters and the last state played (no controller asset, so nothing animates by itself).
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

		[SerializeField] internal List<StateBehaviour> behaviours = new List<StateBehaviour>();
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
		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetTrigger(int id) { SetBool(id, true); }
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

		void Update()
		{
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
