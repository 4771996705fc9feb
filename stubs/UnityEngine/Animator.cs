// Stand-in for Unity's Animator: keeps its parameters; its current state follows one integer parameter
// through the states list that its controller (the placeholder prefab) gives, else stays in the first state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public float speed = 1f;
		/// <summary>The integer parameter that picks the state, and the state names by its value.</summary>
		public string stateParameter = "";
		public string[] states = new string[] { "Base Layer.idle" };
		public float clipLength = 1f;

		public static int StringToHash(string name)
		{
			unchecked {
				int hash = 17;
				foreach(char c in name)
					hash = hash * 31 + c;
				return hash;
			}
		}

		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public void SetTrigger(string name) { bools[name] = true; }

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public float GetFloat(string name)
		{
			float v;
			return floats.TryGetValue(name, out v) ? v : 0f;
		}

		public int GetInteger(string name)
		{
			int v;
			return ints.TryGetValue(name, out v) ? v : 0;
		}

		string CurrentState
		{
			get
			{
				int index = GetInteger(stateParameter);
				if(index < 0 || index >= states.Length || string.IsNullOrEmpty(states[index]))
					index = 0;
				return states[index];
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.hash = StringToHash(CurrentState);
			return info;
		}

		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			AnimationInfo info = new AnimationInfo();
			info.animationClip = new AnimationClip { name = CurrentState, length = clipLength };
			return new AnimationInfo[] { info };
		}
	}
}
