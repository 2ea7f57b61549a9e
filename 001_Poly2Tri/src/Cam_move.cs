/*
 * Disables cam_yanwu at start, then a few frames later cross-fades the attached Animation to the
 * flurry clip and enables the camera, once.
 */
using UnityEngine;

public class Cam_move : MonoBehaviour
{

    public Camera cam_yanwu;
    private Animation player;
    private float fov_speed = 0.3f;
    private float m_startFov = 0.1f;

    private bool yanwu_bool = true;
    void Awake()
    {
        player = GetComponent<Animation>();
    }
    void Start()
    {

        cam_yanwu.enabled = false;
    }
    void Update()
    {

        // Counts frames, not seconds: 0.05 per Update from 0.1.
        m_startFov -= 0.05f;
        if (m_startFov <= 0.0f && yanwu_bool)
        {
            player.CrossFade("flurry", 0.15f);
            cam_yanwu.enabled = true;
            yanwu_bool = false;
        }
    }
    
}
