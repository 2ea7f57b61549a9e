using UnityEngine;

public class DontDsetoryObject : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        // The whole GameObject, not just this component, survives scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
}
