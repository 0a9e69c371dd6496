using UnityEngine;

/// <summary>
/// Keeps the first instance across scene loads; a later instance destroys itself and tells the
/// subclass through wasDestroyed.
/// </summary>
public class PersistentSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T inst;

	protected bool wasDestroyed;

	public virtual void Awake()
	{
		if (inst == null)
		{
			inst = this as T;
			DontDestroyOnLoad(gameObject);
		}
		else if (inst != this)
		{
			wasDestroyed = true;
			DestroyImmediate(gameObject);
		}
	}
}
