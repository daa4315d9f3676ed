/// <summary>
/// The type of a story variable or expression.
/// </summary>
public enum VariableType
{
	Boolean,
	Float,
	String
}
