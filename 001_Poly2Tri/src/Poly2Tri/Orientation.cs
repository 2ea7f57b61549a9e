/*
 * Three-way orientation result: clockwise, counter-clockwise or collinear, numbered 0, 1, 2.
 */
namespace Poly2Tri
{
	public enum Orientation
	{
		CW, CCW, Collinear
	}
}
