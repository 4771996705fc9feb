// Stand-in for Unity's Transform: position, rotation and scale in a parent-child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentValue; }
			set { SetParent(value); }
		}

		/// <summary>
		/// Re-parenting here only swaps the parent and leaves localPosition, localRotation and
		/// localScale unchanged, so the world position follows the new parent. Unity's SetParent
		/// and its parent setter keep the world position by default.
		/// </summary>
		public void SetParent(Transform value)
		{
			if(ReferenceEquals(parentValue, value))
				return;
			bool wasActive = gameObject.activeInHierarchy;
			if((object)parentValue != null)
				parentValue.children.Remove(this);
			parentValue = value;
			if((object)value != null)
				value.children.Add(this);
			Engine.OnActiveChanged(gameObject, wasActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while((object)t.parentValue != null)
					t = t.parentValue;
				return t;
			}
		}

		public Vector3 position
		{
			get
			{
				Vector3 p = localPosition;
				for(Transform t = parentValue; (object)t != null; t = t.parentValue)
					p = t.localRotation * Vector3.Scale(p, t.localScale) + t.localPosition;
				return p;
			}
			set
			{
				if((object)parentValue == null) {
					localPosition = value;
					return;
				}
				Vector3 p = value - parentValue.position;
				Vector3 s = parentValue.lossyScale;
				p = Quaternion.Inverse(parentValue.rotation) * p;
				localPosition = new Vector3(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y, s.z == 0f ? 0f : p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get
			{
				Quaternion r = localRotation;
				for(Transform t = parentValue; (object)t != null; t = t.parentValue)
					r = t.localRotation * r;
				return r;
			}
			set
			{
				localRotation = (object)parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for(Transform t = parentValue; (object)t != null; t = t.parentValue)
					s = Vector3.Scale(s, t.localScale);
				return s;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string name)
		{
			string[] parts = name.Split('/');
			Transform t = this;
			foreach(string part in parts) {
				Transform found = null;
				foreach(Transform child in t.children) {
					if(child.gameObject.name == part) {
						found = child;
						break;
					}
				}
				if(found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public bool IsChildOf(Transform parent)
		{
			for(Transform t = this; (object)t != null; t = t.parentValue) {
				if(ReferenceEquals(t, parent))
					return true;
			}
			return false;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}
}
