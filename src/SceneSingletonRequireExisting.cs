using UnityEngine;

/// <summary>
/// Access to the one T that the loaded scene must already hold; nothing is created, and a missing
/// instance is reported and read as null.
/// </summary>
public class SceneSingletonRequireExisting<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					Debug.LogError("No " + typeof(T).Name + " in the scene.");
				}
			}
			return instance;
		}
	}

}
