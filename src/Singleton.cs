/*
 * Gives each MonoBehaviour type one static Instance, found in the scene on first use and cached;
 * destroying a component of that type clears the cache.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : UnityEngine.MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if(instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }
}
