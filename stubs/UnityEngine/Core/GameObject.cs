// Stand-in for the Unity engine: GameObject, a named holder of components in the live world.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool activeSelfFlag = true;
		internal bool dontDestroyOnLoad;
		internal bool inWorld;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			transformComponent = new Transform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			World.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public string tag
		{
			get { return tagName; }
			// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag
			// that is not defined in the project.
			set { tagName = value; }
		}

		/// <summary>
		/// Any int is stored as the layer here, while Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfFlag)
				{
					return false;
				}
				Transform parent = transformComponent.parentTransform;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
			{
				return;
			}
			List<GameObject> hierarchy = World.Hierarchy(this);
			bool[] before = new bool[hierarchy.Count];
			for (int i = 0; i < hierarchy.Count; i++)
			{
				before[i] = hierarchy[i].activeInHierarchy;
			}
			activeSelfFlag = value;
			World.ApplyActivation(hierarchy, before);
		}

		public void SetActiveRecursively(bool state)
		{
			List<GameObject> hierarchy = World.Hierarchy(this);
			bool[] before = new bool[hierarchy.Count];
			for (int i = 0; i < hierarchy.Count; i++)
			{
				before[i] = hierarchy[i].activeInHierarchy;
			}
			foreach (GameObject go in hierarchy)
			{
				go.activeSelfFlag = state;
			}
			World.ApplyActivation(hierarchy, before);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
			{
				return transformComponent;
			}
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type required = ((RequireComponent)attribute).requiredType;
				if (required != null && GetComponent(required) == null)
				{
					AddComponent(required);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.owner = this;
			components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (!ReferenceEquals(behaviour, null) && inWorld && activeInHierarchy)
			{
				Messages.AwakeAndEnable(behaviour);
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = Messages.FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c.GetType().Name == type)
				{
					return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c);
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] found = GetComponentsInChildren(type);
			return found.Length > 0 ? found[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in World.Hierarchy(this))
			{
				if (go.activeInHierarchy)
				{
					found.AddRange(go.GetComponents(type));
				}
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c);
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public GUITexture guiTexture
		{
			get { return GetComponent<GUITexture>(); }
		}

		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}

		public Rigidbody rigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.Send(this, methodName, value);
			Messages.CheckReceiver(received, methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transformComponent; t != null; t = t.parentTransform)
			{
				received |= Messages.Send(t.gameObject, methodName, value);
			}
			Messages.CheckReceiver(received, methodName, options);
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (GameObject go in World.Hierarchy(this))
			{
				received |= Messages.Send(go, methodName, value);
			}
			Messages.CheckReceiver(received, methodName, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			List<string> segments = new List<string>();
			foreach (string part in parts)
			{
				if (part.Length > 0)
				{
					segments.Add(part);
				}
			}
			if (segments.Count == 0)
			{
				return null;
			}
			foreach (GameObject go in World.All)
			{
				if (go.activeInHierarchy && MatchesPath(go.transformComponent, segments, rooted))
				{
					return go;
				}
			}
			return null;
		}

		static bool MatchesPath(Transform t, List<string> segments, bool rooted)
		{
			for (int i = segments.Count - 1; i >= 0; i--)
			{
				if (t == null || t.gameObject.name != segments[i])
				{
					return false;
				}
				t = t.parentTransform;
			}
			return !rooted || t == null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in World.All)
			{
				if (go.activeInHierarchy && go.tagName == tag)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
