using UnityEngine;

/// <summary>
/// Access to the one T of the loaded scene. The instance registers itself in Awake; otherwise it is
/// looked up, and if the scene has none a new one is made on its own GameObject.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static bool DoesInstanceExist
	{
		get { return Find() != null; }
	}

	public static T Instance
	{
		get
		{
			if (Find() == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}

	private static T Find()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<T>();
		}
		return instance;
	}

	protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = this as T;
		}
	}
}
