/// <summary>
/// Enums choosing wrap, end-point and orientation modes, each numbered from zero.
/// </summary>
public enum eWrapMode
{
	ONCE,
	LOOP,
}

public enum eEndPointsMode
{
	AUTO,
	AUTOCLOSED,
	EXPLICIT,
}

public enum eOrientationMode
{
	NODE,
	TANGENT,
}
