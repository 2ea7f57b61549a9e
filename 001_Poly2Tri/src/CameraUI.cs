/*
 * Registers itself as the CameraUI singleton, stays alive across scene loads and sets its camera
 * depth to 6; ChangToLogin moves to the login scene in first-login state.
 */
using UnityEngine;

public class CameraUI : Singleton<CameraUI>
{
    void Awake()
    {
        ms_instance = this;
        DontDestroyOnLoad(this);
        Camera cam = transform.GetComponent<Camera>();
        if (cam)
        {
            cam.depth = 6;
        }


    }
    void Start()
    {        
        if (Singleton<DataMgr>.Instance == null)
        {
            Debug.Log("DataMgr Is Null!!!!");
            return;
        }
    }

    public void ChangToLogin()
    {
        Debug.Log("ChangToLogin!!!!");
        SceneMgr.ChangeScene(SceneType.Login, SceneState.FirstLogin);
    }
}
