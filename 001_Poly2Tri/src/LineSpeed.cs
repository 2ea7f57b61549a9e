using UnityEngine;

public class LineSpeed : MonoBehaviour {
    protected float m_chushi;
    public float m_speed = 3;
    public float m_width = 10;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        transform.Translate(m_speed*Time.deltaTime,0,0);
        // Bounds are checked on world x while the move uses local x. With speed 3 and width 10,
        // one crossing takes about 6.7 s.
        if(transform.position.x>= m_width)
        {
            m_speed = -m_speed;
        }
        if(transform.position.x<=-m_width)
        {
            m_speed = -m_speed;
        }
	}
}
