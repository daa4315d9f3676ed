/// <summary>
/// How a ConditionalNode compares its two expressions; None tests the first alone.
/// </summary>
public enum ComparisonOperator
{
	None,
	Equal,
	NotEqual,
	GreaterThan,
	GreatherThanOrEqual,
	LessThan,
	LessThanOrEqual
}
