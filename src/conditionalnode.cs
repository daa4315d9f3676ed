/*
 * Tests a condition built from one or two expressions and can combine it with a chained condition.
 * With no comparison operator, expressionA alone is tested for truth. Otherwise both expressions
 * must return the same type, and the operator must suit that type. Any invalid setup logs an error
 * and returns false without evaluating the chained condition.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConditionalNode : StoryNode
{
	public ExpressionNode expressionA;
	public ExpressionNode expressionB;
	public ComparisonOperator comparison;
	public ConditionalNode chainedCondition;
	public LogicalOperator chainedOperator;

	protected override void Init()
	{
		base.Init();

		// A fresh node tests a single expression until a comparison is chosen.
		comparison = ComparisonOperator.None;
	}

	public bool Evaluate(StorytellerData data)
	{
		// expressionB may be null only when comparison is None.
		if (expressionA == null || (comparison != ComparisonOperator.None && expressionB == null))
		{
			Debug.LogError("Cannot have null expressions.");
			return false;
		}

		if (comparison != ComparisonOperator.None && expressionA.GetReturnType(data) != expressionB.GetReturnType(data))
		{
			Debug.LogError("Expression return types don't match.");
			return false;
		}

		bool result = false;

		VariableType returnType = expressionA.GetReturnType(data);

		if (comparison == ComparisonOperator.None)
		{
			if (expressionB != null)
			{
				Debug.LogError("Cannot use None comparison operator to compare two expressions.");
				return false;
			}

			if (returnType == VariableType.Boolean)
			{
				result = expressionA.GetBooleanValue(data);
			}
			else if (returnType == VariableType.Float)
			{
				// A float counts as true only when it is strictly positive, so 0 and negative
				// values are false.
				result = expressionA.GetFloatValue(data) > 0.0f;
			}
			else if (returnType == VariableType.String)
			{
				// A string counts as true whenever it is not null.
				result = expressionA.GetStringValue(data) != null;
			}
		}
		else if (returnType == VariableType.Boolean)
		{
			if (comparison == ComparisonOperator.Equal)
			{
				result = (expressionA.GetBooleanValue(data) == expressionB.GetBooleanValue(data));
			}
			else if (comparison == ComparisonOperator.NotEqual)
			{
				result = (expressionA.GetBooleanValue(data) != expressionB.GetBooleanValue(data));
			}
			else
			{
				Debug.LogError("Invalid comparison operator for expressions of Boolean return type.");
				return false;
			}
		}
		else if (returnType == VariableType.String)
		{
			if (comparison == ComparisonOperator.Equal)
			{
				// C# string equality compares contents, not references.
				result = (expressionA.GetStringValue(data) == expressionB.GetStringValue(data));
			}
			else if (comparison == ComparisonOperator.NotEqual)
			{
				result = (expressionA.GetStringValue(data) != expressionB.GetStringValue(data));
			}
			else
			{
				Debug.LogError("Invalid comparison operator for expressions of String return type.");
				return false;
			}
		}
		else if (returnType == VariableType.Float)
		{
			if (comparison == ComparisonOperator.Equal)
			{
				// Float equality is exact, so values that differ only by rounding compare as
				// unequal.
				result = (expressionA.GetFloatValue(data) == expressionB.GetFloatValue(data));
			}
			else if (comparison == ComparisonOperator.NotEqual)
			{
				result = (expressionA.GetFloatValue(data) != expressionB.GetFloatValue(data));
			}
			else if (comparison == ComparisonOperator.GreaterThan)
			{
				result = (expressionA.GetFloatValue(data) > expressionB.GetFloatValue(data));
			}
			else if (comparison == ComparisonOperator.GreatherThanOrEqual)
			{
				result = (expressionA.GetFloatValue(data) >= expressionB.GetFloatValue(data));
			}
			else if (comparison == ComparisonOperator.LessThan)
			{
				result = (expressionA.GetFloatValue(data) < expressionB.GetFloatValue(data));
			}
			else if (comparison == ComparisonOperator.LessThanOrEqual)
			{
				result = (expressionA.GetFloatValue(data) <= expressionB.GetFloatValue(data));
			}
			else
			{
				Debug.LogError("Invalid comparison operator for expressions of Float return type.");
				return false;
			}
		}

		// Chaining is recursive and groups to the right. If A chains B with Or, and B chains C
		// with And, the result is A or (B and C). Because || and && short-circuit, the chained
		// condition is not evaluated, and logs nothing, when this result already decides the
		// outcome.
		if (chainedCondition != null)
		{
			if (chainedOperator == LogicalOperator.Or)
			{
				result = (result || chainedCondition.Evaluate(data));
			}
			else if (chainedOperator == LogicalOperator.And)
			{
				result = (result && chainedCondition.Evaluate(data));
			}
		}

		return result;
	}
}
