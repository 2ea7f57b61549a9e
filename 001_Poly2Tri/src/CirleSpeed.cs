using UnityEngine;

public class CirleSpeed : MonoBehaviour {
    protected float m_rotation;
    protected float ctrol_rotation;
    public float m_speed = 0.05f;
	// Use this for initialization
	void Start ()
    {
        ctrol_rotation = m_speed/5;
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_rotation = m_rotation+ctrol_rotation;
        // Each frame moves m_speed units and turns m_speed/5 radians, which traces a circle of
        // radius about 5 for any m_speed.
        transform.Translate(m_speed*Mathf.Sin((m_rotation)),0, m_speed * Mathf.Cos((m_rotation)));
	}
}
