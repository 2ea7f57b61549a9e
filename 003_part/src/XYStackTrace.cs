/*
 * Builds a single line of text describing the current call stack, giving function, line and file
 * for each frame, separated by tabs.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Reflection;

public static class XYStackTrace
{
	public static string GetInfo()
	{
		return GetInfo(1);
	}

	public static string GetInfo(int skipStackFrams)
	{	
		// true asks for file and line information, which depends on debug symbols being available.
		StackTrace st = new StackTrace(skipStackFrams, true);    // 跳过当前调用函数
		StackFrame[] sfArray = st.GetFrames();
		StringBuilder sb = new StringBuilder(1024);
		foreach (StackFrame sf in sfArray)
		{
			String strFilename = sf.GetFileName();
			// Stops at the first frame without a file name, so only the leading frames that have
			// source information appear.
			if (strFilename == null || strFilename.Length == 0)
				break;
			MethodBase method = sf.GetMethod();
			sb.AppendFormat("\tFunc: {0}\tLine: {1}, File: {2}",
				method == null ? "(Unknown)" : method.Name,
				sf.GetFileLineNumber().ToString(), strFilename);
		}
		return sb.ToString();
	}
}
