/*
 * Abstract base for post effects that needs a Camera; its Start and Update are empty.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public abstract class PostEffect : MonoBehaviour {

    [HideInInspector]
    public Camera m_renderCamera;

    void Start()
    {

    }

    void Update()
    {
    }
}
