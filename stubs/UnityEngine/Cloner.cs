// Stand-in for the game engine's object copy (Object.Instantiate): the hierarchy, its components
// and their saved fields are copied, and references into the original point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject with its child objects, components and saved fields as
	/// Object.Instantiate does, but only a GameObject or a component can be copied: any other
	/// object, such as a material or a ScriptableObject, throws ArgumentException here, whereas
	/// Unity copies those too.
	/// </summary>
	internal static class Cloner
	{
		const string ScriptsAssembly = "Assembly-CSharp";

		internal static Object Clone(Object original, Action<Transform> place)
		{
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			if (source == null) throw new ArgumentException("Only a GameObject or a component can be copied here.");

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			if (place != null) place(copy.transform);
			if (copy.activeInHierarchy)
				foreach (Component c in copy.AllComponents(false)) c.Wake();
			return component != null ? map[component] : copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			if (!source.activeSelf) copy.SetActive(false);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.isStatic = source.isStatic;
			Transform t = copy.transform;
			t.SetParentRaw(parent);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component added = (Component)Activator.CreateInstance(c.GetType(), true);
				added.owner = copy;
				if (c is Behaviour) ((Behaviour)added).isEnabled = ((Behaviour)c).isEnabled;
				copy.components.Add(added);
				map[c] = added;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, t, map);
			return copy;
		}

		/// <summary>Copies what the engine saves: a script's public and [SerializeField] fields of saved types; all of a stand-in's own fields.</summary>
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					bool script = t.Assembly.GetName().Name == ScriptsAssembly;
					if (script && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Saved(f.FieldType))) continue;
					f.SetValue(to, Copy(f.GetValue(from), map));
				}
			}
		}

		static bool Saved(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Saved(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Saved(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string) return value;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum) return value;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(Copy(item, map));
				return copy;
			}
			if (t.IsValueType)
			{
				if (t.Assembly == typeof(Object).Assembly) return value;
				object boxed = value;
				CopyFields(value, boxed, t, map);
				return boxed;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, t, map);
				return copy;
			}
			return value;
		}
	}
}
