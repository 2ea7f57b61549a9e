/*
 * Generic MonoBehaviour singleton base: subclasses assign ms_instance themselves, and OnDestroy
 * clears it only when this object holds it.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected static T ms_instance;

    public static T Instance
    {
        get
        {
            return ms_instance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (ms_instance == this)
        {
            ms_instance = null;
        }
    }
}
