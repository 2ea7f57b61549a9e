namespace Poly2Tri
{
	/// <summary>
	/// Algorithm used for triangulation
	/// <remarks>Only sweep-line is currently available.</remarks>
	/// </summary>
	public enum TriangulationAlgorithm
	{
		/// <summary>
		/// This is the only member, so it is also the default value.
		/// </summary>
		DTSweep
	}
}
