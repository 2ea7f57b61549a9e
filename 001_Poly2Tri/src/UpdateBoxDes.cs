/*
 * Holds static prompt strings for an update dialog: the left and right button labels and the
 * top-line messages.
 */
using UnityEngine;

public static class UpdateBoxDes 
{
	public static string m_LeftBtn = "取消";
	public static string m_TopApp = "版本过低，请更新";
	public static string m_RightBtn = "更新"; 
	public static string m_TopResLeft = "不在wifi环境下，确认更新" ;
	public static string m_TopResRight = "M资源?";
	public static string m_TopAppDownloadRight = "M?";
}
