/*
 * Static logging front end: the format methods prefix a level tag ([D], [T], [W], [E]) and a time
 * string from TimeManager, then hand the text to Unity's Debug API. The static constructor runs
 * Init, which creates an on-screen logger and a file logger and registers HandleLog as Unity's log
 * callback. Each message Unity then reports is joined with its stack trace and passed to both
 * loggers. The on-screen logger keeps up to 100 lines in a shared list, drawn by a MonoBehaviour
 * that also counts frames per second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Log
{
	/// <summary>
	/// Runs before the first use of Log, so logging is set up even if no caller invokes Init; the
	/// list must exist here because Init adds to it.
	/// </summary>
	static Log()
	{
		m_LoggerList = new List<ILogger>();
		m_bInitd = false;
		Init();
	}

	public static void Init()
	{
		// Guard so that a second Init call neither adds another pair of loggers nor registers the
		// callback again.
		if (m_bInitd)
			return;

		m_LoggerList.Add(new GUILogger());
		m_LoggerList.Add(new FileLogger());
		
		// Loggers are initialised before the callback is registered, so the first forwarded
		// message finds the GUI object already created.
		foreach(ILogger logr in m_LoggerList)
			logr.Init();
		Application.RegisterLogCallback(HandleLog);


		m_bInitd = true;
	}
    public static void Assert(bool v)
    {
        if (!v)
        {
            UnityEngine.Debug.LogError(TimeManager.GetLogTimeString() + "Assert failed");
        }
    }
	public static void Assert(bool v, string msg)
	{
		if( !v )
		{
			UnityEngine.Debug.LogError(TimeManager.GetLogTimeString() + "Assert failed:" + msg);
		}
	}

	/// <summary>
	/// Both overloads pass fmt to string.Format, so each placeholder must have a matching argument
	/// or a FormatException is thrown.
	/// </summary>
	public static void Debug(string fmt, object arg)
	{
		UnityEngine.Debug.Log("[D]" + TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}

	public static void Debug(string fmt, params object[] arg)
	{
		UnityEngine.Debug.Log("[D]" + TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}

	public static void Trace(string fmt, object arg)
	{
		UnityEngine.Debug.Log("[T]" + TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}

	public static void Trace(string fmt, params object[] arg)
	{
		UnityEngine.Debug.Log("[T]" + TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}

	public static void Warning(string fmt, object arg)
	{
		UnityEngine.Debug.LogWarning("[W]" + TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}

	public static void Warning(string fmt, params object[] arg)
	{
		UnityEngine.Debug.LogWarning("[W]" + TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}

	public static void Error(string fmt, object arg)
	{
		UnityEngine.Debug.LogError("[E]" + TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}

	public static void Error(string fmt, params object[] arg)
	{
		UnityEngine.Debug.LogError("[E]" +  TimeManager.GetLogTimeString() + string.Format(fmt, arg));
	}
    

    /// <summary>
    /// Unity calls this for each logged message; the text and stack trace are joined with CRLF and
    /// the combined string goes to every logger.
    /// </summary>
    private static void HandleLog(string logString, string stackTrace, LogType type)
    {
        StringBuilder str = new StringBuilder();
        str.Append(logString);
        str.Append("\r\n");
        str.Append(stackTrace);

            switch (type)
            {
                case LogType.Error:
                case LogType.Assert:
                case LogType.Exception:

                // For errors, asserts and exceptions outside the Windows editor, the text is
                // repeated with a prefix as a plain Debug.Log message.
                if (Application.platform != RuntimePlatform.WindowsEditor)
                {
                    UnityEngine.Debug.Log("出现异常: " + str.ToString());
                }
                    break;
            }

        OutPut(str.ToString());
    }

    /// <summary>
    /// Loggers receive the text in the order Init added them: the on-screen logger first, then the
    /// file.
    /// </summary>
    private static void OutPut(string szLog)
	{
        foreach (ILogger logr in m_LoggerList)
			logr.OutPut(szLog);
	}

	private static List<ILogger> m_LoggerList;
    
    private static bool m_bInitd;
}

class FileLogger : ILogger
{
    /// <summary>
    /// Stays null if opening the file fails; OutPut then skips every line.
    /// </summary>
    private TextWriter writer_;
    public FileLogger()
    {
      
    }
    public void Init()
    {
        try
        {
            // FileMode.Create truncates any log left by an earlier run, and FileShare.Read lets
            // other readers open the file while it is held.
            FileStream stream = new FileStream(Application.persistentDataPath + "/log.txt", FileMode.Create,
                                        FileAccess.Write, FileShare.Read);
            string info = "lalalaal" + Application.persistentDataPath + "/log.txt";
            OutPut(info);
            writer_ = new StreamWriter(stream, Encoding.UTF8);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError(e.ToString());
        }
    }

    public  void OutPut(string s)
    {

        if (writer_ != null)
        {
            writer_.WriteLine(s);
            // Flushing after each line keeps the file current, at the cost of one write per
            // message.
            writer_.Flush();
        }
    }
}

class GUILogger : ILogger
{
    private GameObject m_Object;
    public GUILogger()
    {
    }
    public void Init()
    {
        // DontDestroyOnLoad keeps this object, and with it the on-screen log, alive across scene
        // loads.
        m_Object = new GameObject("GUILogger");
        m_Object.AddComponent<GuILogObject>();
        GameObject.DontDestroyOnLoad(m_Object);
    }

    public  void OutPut(string s)
    {
        GuILogObject go = m_Object.GetComponent<GuILogObject>();
        if (go != null)
        {
            go.OutPut(s);
        }
    }
}

class GuILogObject : MonoBehaviour
{
    /// <summary>
    /// bHide, messages and scroll_pos are static, so every instance shares one buffer, one scroll
    /// position and one visibility flag.
    /// </summary>
    private static bool bHide = true;
    int mFps = 0;
    int mNextFps = 0;
    float mLastUpTime = 0.0f;
    private static List<String> messages = new List<String>();
    private static float scroll_pos = 0;



    void Awake()
    {
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
    }

    void OnGUI()
    {
        if (bHide)
            return;
        GUI.depth = -300;
        
        // Draws a 200-pixel strip at the bottom of the screen. A scrollbar appears once there are
        // more than 10 lines, ranging from 0 to the message count with a visible size of 10.
        GUI.BeginGroup(new Rect(0, Screen.height-200, Screen.width, 200));
        GUI.Box(new Rect(0, 0, Screen.width, 200), string.Empty);
        if (messages.Count > 10)
        {
            scroll_pos = GUI.VerticalScrollbar(new Rect(Screen.width - 20, 0, 20, 200), scroll_pos, 10f, 0, messages.Count);
        }

        // With 50 messages and scroll_pos 40, indices 39 to 49 pass both checks and are drawn 20
        // pixels apart. Index 39 lands at y -20 and is clipped by the group.
        for (int index = 0; index < messages.Count; index++)
        {
            if (index > scroll_pos + 10) break;
            if (index + 1 >= scroll_pos)
                GUI.Label(new Rect(2, (index - scroll_pos) * 20, Screen.width-22, 20), messages[index]);
        }

        GUI.EndGroup();

        GUI.Box(new Rect(0, 0, 200, 200), "FPS: " + mFps);
    }

	public  void OutPut(string s)
	{
		messages.Add(s);

		// Caps the buffer at 100 lines by dropping the oldest when the 101st arrives. scroll_pos
		// then jumps to Count-10 so the view follows the newest lines; for example, 100 lines
		// gives 90.
		if (messages.Count == 101)
			messages.RemoveAt(0);

		if (messages.Count > 10)
			scroll_pos = messages.Count - 10;
	}


    void Start()
    {
    }

    void Update()
    {
        // The toggle works only in development builds; since bHide starts true, other builds keep
        // the overlay hidden.
        if (Input.GetKeyDown("`"))
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                bHide = !bHide;
            }
        }
        // Counts the frames within each one-second window of real time. The frame that closes the
        // window adds the +1, so 59 counted frames show as 60 FPS.
        if (Time.realtimeSinceStartup - mLastUpTime < 1.0f)
        {
            mNextFps++;
        }
        else
        {
            mFps = mNextFps + 1;
            mNextFps = 0;
            mLastUpTime = Time.realtimeSinceStartup;
        }
    }
}



class ConsoleLog : ILogger
{
	public ConsoleLog()
	{
	
	}

	public void Init()
	{

	}

	public void OutPut(string s)
	{

		// Picks the Unity call by tag: [E] and [A] go to LogError, [D] and [T] to Log, and [W] to
		// LogWarning. Text without a known tag is not logged.
		if (s.StartsWith("[D]"))
		{
			UnityEngine.Debug.Log(s);	
		}

		else if (s.StartsWith("[E]"))
		{
            UnityEngine.Debug.LogError(s);
		}

		else if (s.StartsWith("[W]"))
		{
			UnityEngine.Debug.LogWarning(s);
		}

		else if (s.StartsWith("[T]"))
		{
            UnityEngine.Debug.Log(s);
		}

		else if (s.StartsWith("[A]"))
		{
			UnityEngine.Debug.LogError(s);
		}
	}

}
