// Stand-in for the game engine's object model (UnityEngine): Object, GameObject, Component,
// Behaviour and MonoBehaviour, with the members the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceID;
		readonly int instanceID = ++lastInstanceID;
		string objectName = string.Empty;
		internal bool destroyed;

		public int GetInstanceID() { return instanceID; }

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>False for null and for a destroyed object, as the engine tests objects.</summary>
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>A destroyed object compares equal to null.</summary>
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>A copy of the object with its children and components, its inner references pointing into the copy.</summary>
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, t => { t.position = position; t.rotation = rotation; });
		}

		/// <summary>Keeps the object through level loads, as a plug-in keeps its handler.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.keepOnLoad = true;
		}

		/// <summary>Destroys the object at the end of the frame; from then on it compares equal to null.</summary>
		public static void Destroy(Object obj) { PlayerLoop.destroyQueue.Add(obj); }

		/// <summary>Destroys at once: a GameObject with its children and components, or one component.</summary>
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) go.DestroyNow();
			else if (obj is Component) ((Component)obj).gameObject.RemoveComponent((Component)obj);
			else obj.destroyed = true;
		}

		/// <summary>The first component of type T on an active object, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>The components of type T on active objects, in the objects' creation order.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is T) found.Add((T)(Object)c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		/// <summary>Every object of the scene, children included, in creation order.</summary>
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		readonly Transform transformComponent;
		bool active = true;
		/// <summary>A prefab: kept out of the scene, never active, only copied.</summary>
		internal bool isAsset;
		internal bool keepOnLoad;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transformComponent = new Transform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			all.Add(this);
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && !isAsset && (transformComponent.parent == null || transformComponent.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>Turns the object on or off, sending Awake, OnEnable or OnDisable to the behaviours that change with it.</summary>
		public void SetActive(bool value)
		{
			if (value == active) return;
			List<Behaviour> before = ActiveBehaviours();
			active = value;
			foreach (Component c in AllComponents(false))
			{
				if (!c.awake) c.Wake();
				else if (c is Behaviour && ((Behaviour)c).enabled && !before.Contains((Behaviour)c)) ((Behaviour)c).Activated();
			}
			foreach (Behaviour b in before)
				if (!b.gameObject.activeInHierarchy) b.Deactivated();
		}

		List<Behaviour> ActiveBehaviours()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (Component c in AllComponents(false))
				if (c is Behaviour && ((Behaviour)c).enabled) list.Add((Behaviour)c);
			return list;
		}

		/// <summary>The components of this object and of those below it, the inactive ones only when asked.</summary>
		internal List<Component> AllComponents(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (Transform t in transformComponent.GetComponentsInChildren<Transform>(includeInactive))
				list.AddRange(t.gameObject.components);
			return list;
		}

		/// <summary>The first active object of that name, or null.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in all)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component, and first the ones its RequireComponent attributes name; Awake and OnEnable run when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			components.Add(c);
			if (activeInHierarchy) c.Wake();
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Behaviour && ((Behaviour)c).enabled && activeInHierarchy) ((Behaviour)c).Deactivated();
			components.Remove(c);
			c.destroyed = true;
			if (c is MonoBehaviour) Messages.Invoke(c, "OnDestroy");
		}

		internal void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy)
				foreach (Behaviour b in ActiveBehaviours()) b.Deactivated();
			foreach (Transform child in transformComponent.children.ToArray()) child.gameObject.DestroyNow();
			if (transformComponent.parent != null) transformComponent.parent.children.Remove(transformComponent);
			foreach (Component c in components)
			{
				c.destroyed = true;
				if (c is MonoBehaviour) Messages.Invoke(c, "OnDestroy");
			}
			destroyed = true;
			all.Remove(this);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>() { return transformComponent.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return transformComponent.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>Calls the named method on every MonoBehaviour of this object, with the value when the method takes one.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && Messages.Invoke(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awake;

		/// <summary>Sends Awake, and OnEnable to an enabled behaviour, the first time the object is active.</summary>
		internal void Wake()
		{
			if (awake) return;
			awake = true;
			if (this is MonoBehaviour) Messages.Invoke(this, "Awake");
			if (this is Behaviour && ((Behaviour)this).enabled) ((Behaviour)this).Activated();
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Renderer renderer { get { return owner.renderer; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;

		/// <summary>Turning it on or off sends OnEnable or OnDisable while the object is active.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (owner == null || !owner.activeInHierarchy) return;
				if (value) Activated(); else Deactivated();
			}
		}

		internal virtual void Activated() { Messages.Invoke(this, "OnEnable"); }
		internal virtual void Deactivated() { Messages.Invoke(this, "OnDisable"); }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the routine up to its first yield now, and on from there in the frames that follow.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine, null); }

		/// <summary>Starts the named method of this script as a coroutine.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Messages.Find(GetType(), methodName);
			return PlayerLoop.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
		}

		/// <summary>Stops the coroutines of this script that were started by that name.</summary>
		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, methodName); }
	}

	/// <summary>A running routine; yielding it waits until it ends.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal bool done;
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	/// <summary>Finds and calls a script's message methods by name, public or not, as the engine does.</summary>
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		internal static MethodInfo Find(Type type, string name)
		{
			Dictionary<string, MethodInfo> methods;
			if (!cache.TryGetValue(type, out methods)) cache[type] = methods = new Dictionary<string, MethodInfo>();
			MethodInfo method;
			if (methods.TryGetValue(name, out method)) return method;
			for (Type t = type; t != null && method == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) { method = m; break; }
			methods[name] = method;
			return method;
		}

		/// <summary>Calls the method if the component has it; true when it did. An exception is logged, and the game goes on, as in the engine.</summary>
		internal static bool Invoke(Component target, string name, object value = null)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { value });
				// A message method that yields, such as Start, runs as a coroutine.
				if (result is IEnumerator) PlayerLoop.StartCoroutine((MonoBehaviour)target, (IEnumerator)result, name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
	}
}
