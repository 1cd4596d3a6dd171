// Stand-in for UnityEngine.Animator/Animation/AnimationState (Unity engine, not available here): nothing animates; parameters, triggers, states and layer weights are recorded.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public readonly HashSet<string> triggers = new HashSet<string>();
        public readonly List<string> triggerLog = new List<string>();
        public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public string currentState;

        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
        public void SetTrigger(string name) { triggers.Add(name); triggerLog.Add(name); }
        public void Play(string stateName) { currentState = stateName; }
        /// <summary>
        /// The layer argument is ignored and a single currentState covers every layer; Unity plays
        /// the state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer) { currentState = stateName; }
        public void SetLayerWeight(int layer, float weight) { layerWeights[layer] = weight; }
    }

    public class AnimationState
    {
        public string name = "Default";
        public float speed = 1f;
    }

    public class Animation : Behaviour, IEnumerable
    {
        public readonly List<AnimationState> states = new List<AnimationState> { new AnimationState() };
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }
}
