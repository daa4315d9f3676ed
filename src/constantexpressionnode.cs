/*
 * Supplies a fixed value of one declared type to conditions and lines. Each getter checks that
 * type first; on a mismatch it logs an error and returns false, 0 or null instead of the stored
 * field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConstantExpressionNode : ExpressionNode
{
	public VariableType returnType;
	public bool booleanValue;
	public float floatValue;
	public string stringValue;

	/// <summary>
	/// The data argument is not used, because the type is fixed by returnType.
	/// </summary>
	public override VariableType GetReturnType(StorytellerData data)
	{
		return returnType;
	}

	public override bool GetBooleanValue(StorytellerData data)
	{
		if (returnType != VariableType.Boolean)
		{
			Debug.LogError("Trying to get Boolean value from expression with return type of " + returnType);
			return false;
		}

		return booleanValue;
	}

	public override float GetFloatValue(StorytellerData data)
	{
		if (returnType != VariableType.Float)
		{
			Debug.LogError("Trying to get Float value from expression with return type of " + returnType);
			return 0.0f;
		}

		return floatValue;
	}

	public override string GetStringValue(StorytellerData data)
	{
		if (returnType != VariableType.String)
		{
			Debug.LogError("Trying to get String value from expression with return type of " + returnType);
			return null;
		}

		return stringValue;
	}
}
