// Stand-in for Unity's GameObject: a named object in the scene that holds components and a transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool activeSelfValue = true;

		/// <summary>
		/// Because this is a plain field, any string is accepted. Unity throws when a script sets a
		/// tag that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.gameObjectValue = this;
			components.Add(t);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if(!activeSelfValue)
					return false;
				Transform parent = transform.parent;
				return (object)parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if(activeSelfValue == value)
				return;
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			Engine.OnActiveChanged(this, wasActive);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if(GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.InitSerialized(c);
			c.gameObjectValue = this;
			components.Add(c);
			Engine.OnComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in components) {
				if(!c.destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach(Component c in components) {
				if(!c.destroyed && c.GetType().Name == type)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			foreach(T c in GetComponentsInChildren<T>())
				return c;
			return default(T);
		}

		/// <summary>
		/// Components on inactive objects are returned here as well. Unity's GetComponentInParent
		/// returns only components on active GameObjects.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for(Transform t = transform; (object)t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if(c != null)
					return c;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach(Component c in components) {
				if(!c.destroyed && c is T)
					list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(transform, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
		{
			if(!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach(Transform child in t.children)
				CollectInChildren(child, includeInactive, list);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		/// <summary>
		/// Only whole names are matched here. Unity also reads a name that contains '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return Engine.FindWithTag(tag);
		}
	}
}
