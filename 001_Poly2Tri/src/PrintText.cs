/*
 * Draws an on-screen log panel: a translucent green pixel-space rectangle holding a count line and
 * the newest ten messages. Log appends a message and drops the oldest when the list is full. Awake
 * insets the text area 10 pixels inside the rectangle and removes the component if the material
 * fails to load.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrintText : Singleton<PrintText>
{
	Material rectMat;
	public Vector2 m_startRectPos = new Vector2(50, 100);
	public Vector2 m_endRectPos = new Vector2(200, 300);
	public Vector2 m_inputStartRectPos;
	public Vector2 m_inputEndRectPos;
	private float m_inputWidth;
	private float m_inputHeight;
	GUIStyle m_guiStyle = new GUIStyle();
	List<string> m_stringList = new List<string>();
	private int m_maxNum = 10;

	void Awake()
	{
		ms_instance = this;
		m_inputStartRectPos = new Vector2(m_startRectPos.x + 10, m_startRectPos.y + 10);
		m_inputEndRectPos = new Vector2(m_endRectPos.x - 10, m_endRectPos.y - 10);
		m_inputWidth = m_inputEndRectPos.x - m_inputStartRectPos.x;
		m_inputHeight = m_inputEndRectPos.y - m_inputStartRectPos.y;
		m_guiStyle.alignment = TextAnchor.UpperLeft;
		m_guiStyle.wordWrap = true;
		rectMat = (Material)Resources.Load("Texture/Materials/TextPrint", typeof(Material));
		if (!rectMat)
		{
			Destroy(this);
		}
	}

	void OnGUI()
	{
		Draw(m_startRectPos, m_endRectPos);
		// GL pixel coordinates start at the bottom left and GUI rects at the top left, hence
		// Screen.height minus y; height 720 and inset top 290 put the count line at 450.
		GUI.TextArea(new Rect(m_inputStartRectPos.x, Screen.height - m_inputEndRectPos.y + 20, m_inputWidth, 20), "总共有" + m_stringList.Count + "条信息", m_guiStyle);

		int i = 0;
		for (int count = m_stringList.Count; i < count; i++)
		{
			string printStr = m_stringList[i];
			// Each message sits 20 pixels below the previous one, the first at 470 in the same
			// example.
			GUI.TextArea(new Rect( m_inputStartRectPos.x,
				Screen.height - m_inputEndRectPos.y + 20 * ( i + 2 ), 
				m_inputWidth, m_inputHeight), printStr, m_guiStyle);
		}
	}

	public static void Log(string logInfo)
	{
		// Requires Awake to have run, since ms_instance is used without a check.
		if (ms_instance.m_stringList.Count >= ms_instance.m_maxNum)
		{
			ms_instance.m_stringList.RemoveAt(0);
		}

		ms_instance.m_stringList.Add(logInfo);
	}

	void Draw(Vector2 start, Vector2 end)
	{
		rectMat.SetPass(0);
		GL.PushMatrix();
		Color c = Color.green;
		c.a = 0.1f;
		GL.LoadPixelMatrix();
		GL.Begin(GL.QUADS);
		GL.Color(c);
		GL.Vertex3(start.x, start.y, 0);
		GL.Vertex3(end.x, start.y, 0);
		GL.Vertex3(end.x, end.y, 0);
		GL.Vertex3(start.x, end.y, 0);
		GL.End();

		GL.Begin(GL.LINES);
		GL.Color(Color.green);
		GL.Vertex3(start.x, start.y, 0);
		GL.Vertex3(end.x, start.y, 0);
		GL.End();

		GL.Begin(GL.LINES);
		GL.Color(Color.green);
		GL.Vertex3(start.x, end.y, 0);
		GL.Vertex3(end.x, end.y, 0);
		GL.End();

		GL.Begin(GL.LINES);
		GL.Color(Color.green);
		GL.Vertex3(start.x, start.y, 0);
		GL.Vertex3(start.x, end.y, 0);
		GL.End();

		GL.Begin(GL.LINES);
		GL.Color(Color.green);
		GL.Vertex3(end.x, start.y, 0);
		GL.Vertex3(end.x, end.y, 0);
		GL.End();

		GL.PopMatrix();
	}
}
