using System;
using UnityEngine;

/// <summary>
/// Global access to the one instance of T that lives for the whole run. A plain class is created on
/// first use; a component is looked up in the loaded scenes and, if there is none, made on a new
/// GameObject that survives scene loads.
/// </summary>
public class Singleton<T> where T : class
{
	private static T instance;

	public static T Instance
	{
		get
		{
			UnityEngine.Object unityObject = instance as UnityEngine.Object;
			if (instance == null || (unityObject is object && unityObject == null))
			{
				instance = typeof(Component).IsAssignableFrom(typeof(T)) ? FindOrCreateComponent() : (T)Activator.CreateInstance(typeof(T), true);
			}
			return instance;
		}
	}

	private static T FindOrCreateComponent()
	{
		UnityEngine.Object existing = UnityEngine.Object.FindObjectOfType(typeof(T));
		if (existing != null)
		{
			return existing as T;
		}
		var go = new GameObject(typeof(T).Name);
		UnityEngine.Object.DontDestroyOnLoad(go);
		return go.AddComponent(typeof(T)) as T;
	}
}
