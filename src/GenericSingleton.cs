/*
 * Gives a component type a lazily found shared instance: the first read of Instance searches the
 * scene, and later reads reuse it while it is set.
 */
using UnityEngine;


public class GenericSingleton<T> : MonoBehaviour where T : Component
{
    private static T instance;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
            }
            return instance;
        }
    }
}
