/*
 * Gives each MonoBehaviour subclass T one static Instance: the first read searches loaded objects,
 * else creates a GameObject named after T.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T _instance { get; private set; }
	public static T Instance 
	{
		get
		{
			if(_instance == null)
			{
				_instance = (T)FindObjectOfType(typeof(T));

				if(_instance == null)
				{
					GameObject goSingleton = new GameObject(typeof(T).ToString());
					_instance = goSingleton.AddComponent<T>();
				}
			}

			return _instance;
		}
	}
}
