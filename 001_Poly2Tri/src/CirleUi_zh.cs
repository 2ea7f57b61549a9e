using UnityEngine;

public class CirleUi_zh : MonoBehaviour {
    protected float m_rotation;
    protected float posetionX;
    public float m_radius = 0.4f;
    public float ctrol_rotation = 0.05f;
	// Use this for initialization
	void Start ()
    {
        posetionX = transform.position.x;
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_rotation = m_rotation+ctrol_rotation;
        // Steps of m_radius turning ctrol_rotation radians per frame give a path radius of
        // m_radius/ctrol_rotation, here 0.4/0.05 = 8.
        transform.Translate(m_radius*Mathf.Cos(m_rotation), m_radius * Mathf.Sin(m_rotation), 0);
	}
}
