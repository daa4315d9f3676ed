/// <summary>
/// How a ConditionalNode joins its chained condition.
/// </summary>
public enum LogicalOperator
{
	And,
	Or
}
