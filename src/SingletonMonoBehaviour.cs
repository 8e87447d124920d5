/*
 * Each Awake stores the waking object as the type's static Instance, so the last object to wake
 * wins; IsAvailable tells whether any has woken.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get { return _instance; }
    }

    public static bool IsAvailable
    {
        get { return _instance != null; }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }
}
