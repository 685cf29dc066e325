/*
 * Gives each subclass a static Instance that is found on first access, under a lock: it locates an
 * existing object of that type, or else creates a named GameObject that carries one.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    private static T _instance = null;
	private static object _lock = new object();

    public static T Instance
	{
		get
		{
			lock(_lock)
			{
				if(_instance == null)
				{
					_instance = (T)FindObjectOfType(typeof(T));
					if (_instance == null) {
						GameObject gameObject = new GameObject();
						_instance = gameObject.AddComponent<T>();
                        gameObject.name = "(Singleton) " + typeof(T).ToString();
                    }
				}
                
                return _instance; 
            }

		}
	}
}
