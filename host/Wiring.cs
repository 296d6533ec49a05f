using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Stands in for scene loading: fills the inspector fields a scene would have assigned. A field
/// that is still null gets the scene's component of that game type if there is one, else a new
/// child object named after the field; sprites and sounds get blank placeholders; null arrays,
/// lists and strings become empty; a null [Serializable] class becomes a new instance.
/// </summary>
public static class Wiring
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>Wires every component of the object and of its children.</summary>
	public static void Wire(GameObject root)
	{
		foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
			if (c.GetType().Namespace == null || !c.GetType().Namespace.StartsWith("UnityEngine"))
				WireObject(c, c.transform);
	}

	static void WireObject(object target, Transform owner)
	{
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
			{
				if (!IsSerialized(f) || f.GetValue(target) != null && !IsDestroyed(f.GetValue(target)))
					continue;
				object value = Make(f.FieldType, f.Name, owner);
				if (value != null)
					f.SetValue(target, value);
			}
		}
	}

	static bool IsDestroyed(object o) { return o is Object u && u == null; }

	static bool IsSerialized(FieldInfo f)
	{
		if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute)))
			return false;
		return f.IsPublic || f.IsDefined(typeof(SerializeField));
	}

	static object Make(Type type, string name, Transform owner)
	{
		if (type == typeof(string))
			return "";
		if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture) || type == typeof(Texture2D))
		{
			Object placeholder = (Object)Activator.CreateInstance(type);
			placeholder.name = name;
			return placeholder;
		}
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type);
		if (type == typeof(GameObject))
			return Child(name, owner);
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
		{
			if (type.Namespace == null || !type.Namespace.StartsWith("UnityEngine"))
			{
				Object existing = Object.FindObjectOfType(type);
				if (existing != null)
					return existing;
			}
			GameObject child = Child(name, owner);
			if (type == typeof(Transform) || type == typeof(RectTransform))
				return child.transform;
			Component added = child.GetComponent(type) ?? child.AddComponent(type);
			Wire(child);
			return added;
		}
		if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null
			&& !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type))
		{
			object instance = Activator.CreateInstance(type);
			WireObject(instance, owner);
			return instance;
		}
		return null;
	}

	static GameObject Child(string name, Transform owner)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(owner);
		return child;
	}
}
