namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// An axis a constraint or a guide can be aligned with.
	/// </summary>
	public enum AxisAlignment
	{
		X = 0,
		Y = 1,
		Z = 2,
		X_Axis = X,
		Y_Axis = Y,
		Z_Axis = Z,
		xAxis = X,
		yAxis = Y,
		zAxis = Z
	}
}
