/*
 * Runs a timed swipe ability. While the left mouse button is held, each frame casts a ray from the
 * main camera through the cursor and asks the callback given to Init whether the hits count.
 * Counted hits on held frames that follow another held frame play a random hit sound. They also
 * spawn a short-lived slash effect on the UI layer, turned along the drag direction. When its use
 * time runs out the component destroys itself, and OnDestroy then notifies the owner and removes
 * the effect template.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds a unit together with a cut count, both given to the constructor.
/// </summary>
public class CutUnit
{
    public Unit m_unit;
    public int m_cutNum;

    public CutUnit(Unit unit, int cutNum)
    {
        m_unit = unit;
        m_cutNum = cutNum;
    }
}

public class FruitCut : Singleton<FruitCut> {

    [HideInInspector]
    public float MaxMagicUseTime = 3.0f;
    private OnIDJudge m_onIDJudge;
    private OnFruitCutDestroy m_onFruitCutDestroy;
    private bool m_isPressed = false;
    private GameObject m_cutEffect;
    /// <summary>
    /// Seconds accumulated in Update; the component ends once this passes MaxMagicUseTime.
    /// </summary>
    private float m_magicUseTime;
    private float m_basicPower;
    private Camera m_uiCamera;
    /// <summary>
    /// Cursor position from the previous held frame, in screen pixels with z forced to 0;
    /// AddCutEffect measures the slash direction from it.
    /// </summary>
    private Vector3 m_preCutPos = Vector3.zero;
    /// <summary>
    /// True when the button was held on the previous frame, so effects only appear from the second
    /// held frame on, once a previous position exists.
    /// </summary>
    private bool m_isDownLastTime = false;
    private GameObject m_uiRoot;

    string[] m_audioName = new string[6]{
        "spell01_hit_01",
        "spell01_hit_02",
        "spell01_hit_03",
        "spell01_hit_04",
        "spell01_hit_05",
        "spell01_hit_05"
    };
    public float BasicPower
    {
        get { return m_basicPower; }
        set { m_basicPower = value; }
    }

    /// <summary>
    /// Remaining seconds of the ability, e.g. 3.0 - 1.2 = 1.8 after 1.2 s of use.
    /// </summary>
    public float LeftTime
    {
        get { return MaxMagicUseTime - m_magicUseTime; }
    }

    public delegate bool OnIDJudge(RaycastHit[] hits);

    public delegate void OnFruitCutDestroy();

    /// <summary>
    /// Registers the singleton and builds an inactive copy of the FruitCut effect under the
    /// BattleUI root; AddCutEffect clones that copy as a template. If the UI root or the effect
    /// can't be found, the template stays null and no slashes are drawn.
    /// </summary>
    void Awake()
    {
        Singleton<FruitCut>.ms_instance = this;
        m_uiRoot = Singleton<BattleUI>.Instance.gameObject;
        GameObject uiCameraObject = GameObject.FindWithTag("UICamera");
        if (uiCameraObject && uiCameraObject.camera)
        {
            m_uiCamera = uiCameraObject.camera;
        }
        GameObject loadedObject = ResourceCache.LoadEffect("FruitCut", String.Empty);
        if (!m_uiRoot || !loadedObject)
            return;

        m_cutEffect = NGUITools.AddChild(m_uiRoot, loadedObject);
        Transform compts = m_cutEffect.GetComponentInChildren<Transform>();
        // Iterating a Transform visits its direct children, so those are moved to the MyUI layer.
        foreach (Transform item in compts)
        {
            item.gameObject.layer = LayerMask.NameToLayer("MyUI");
        }

        m_cutEffect.AddComponent<RenderQuaeen>();
        m_cutEffect.SetActive(false);

        m_magicUseTime = 0;
    }

    /// <summary>
    /// The judge decides which raycast hits count, and the destroy callback runs from OnDestroy.
    /// </summary>
    public void Init(OnIDJudge onIDJudge, OnFruitCutDestroy onFruitCutDestroy)
    {
        m_onIDJudge = onIDJudge;
        m_onFruitCutDestroy = onFruitCutDestroy;
    }

    public void Update()
    {
        // Time counts from the first Update whether or not the button is pressed; past the limit,
        // Destroy(this) ends the ability and fires OnDestroy.
        m_magicUseTime += Time.deltaTime;
        if (m_magicUseTime > MaxMagicUseTime)
        {
            Destroy(this);
            return;
        }

        // A zero delta, as when the game is paused, skips input handling so no cuts register.
        if (Time.deltaTime <= 0)
        {
            return;
        }

        if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
            m_isPressed = true;
        else if (Input.GetMouseButtonUp(0))
        {
            m_isPressed = false;
            m_cutEffect.SetActive(false);
        }
        UseMagic();
    }

    public void UseMagic()
    {

        if (m_isPressed)
        {
            // Physics hits use the main camera, while effects are placed with the UI camera.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray, 100);

            //扫描中的图片是否为可以获得经验的图片
            bool isSweepUnitId = false;
            if (m_onIDJudge != null)
            {
                isSweepUnitId = m_onIDJudge.Invoke(hits);

            }

            //被扫描的水果数量更新、经验更新
            if (m_isDownLastTime && isSweepUnitId)
            {
                //扫描音效触发
                int randomAudio = UnityEngine.Random.Range(0, 5);
                string audioName = m_audioName[randomAudio];
                AudioSystem.PlayMusic(audioName, 0f, false, SoundType.SFX,
                                            PreSoundStateChange.STATECHANGE_STOP);
                AddCutEffect();
            }

            // Saved after the check above so the next frame measures the drag from this point.
            m_preCutPos.x = Input.mousePosition.x;
            m_preCutPos.y = Input.mousePosition.y;
            m_preCutPos.z = 0;
            m_isDownLastTime = true;
        }
        else
        {
            m_isDownLastTime = false;
        }
    }

    protected override void OnDestroy()
    {
        // The owner is notified before the effect template is destroyed.
        base.OnDestroy();

        if (m_onFruitCutDestroy != null)
        {
            m_onFruitCutDestroy.Invoke();
        }

        if (m_cutEffect)
        {
            GameObject.Destroy(m_cutEffect);
        }
    }

    IEnumerator DestroyEffect(GameObject go)
    {
        if(go)
        {
            yield return new WaitForSeconds(0.5f);
            Destroy(go);
        }
    }

    void AddCutEffect()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
        // Depends on the UI camera found in Awake.
        Vector3 pos = m_uiCamera.ScreenToWorldPoint(mousePos);
        if (m_cutEffect)
        {
            GameObject go = NGUITools.AddChild(m_uiRoot, m_cutEffect) as GameObject;
            go.transform.position = pos;
            Vector3 cutDir = (mousePos - m_preCutPos);
            // Turns the clone's +X axis onto the drag; e.g. a move from (100,100) to (110,110)
            // gives (10,10), a 45 degree turn about Z.
            Quaternion rot = Quaternion.FromToRotation(new Vector3(1, 0, 0), cutDir.normalized);
            go.transform.rotation = go.transform.rotation * rot;
            // The template is inactive, so the clone must be activated; it lives 0.2 s.
            Destroy(go, 0.2f);
            go.SetActive(true);
        }

        if (BattleUI.Instance != null)
        {
            BattleUI.Instance.ShowFruitCutFrame();
        }
    }
}
