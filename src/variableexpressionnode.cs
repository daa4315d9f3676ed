/*
 * Reads a named variable from StorytellerData, taking its type from whichever store holds the id.
 */
using System;
using UnityEngine;

[System.Serializable]
public class VariableExpressionNode : ExpressionNode
{
	public string variableID;

	public override VariableType GetReturnType(StorytellerData data)
	{
		
		// The stores are checked string, float, then boolean, so an id found in several stores
		// reports the first one. A missing id logs an error and reports String, whose getter then
		// logs again and returns null.
		if (data.HasString(variableID)) return VariableType.String;
		if (data.HasFloat(variableID)) return VariableType.Float;
		if (data.HasBoolean(variableID)) return VariableType.Boolean;

		Debug.LogError("VariableType cannot be determined because variable does not exist: " + variableID);
		return VariableType.String;
	}

	public override bool GetBooleanValue(StorytellerData data)
	{
		if (!data.HasBoolean(variableID))
		{
			Debug.LogError("Trying to get Boolean variable that doesn't exist " + variableID);
			return false;
		}

		// The Has check guards GetBoolean, which throws on an unknown id.
		return data.GetBoolean(variableID);
	}

	public override float GetFloatValue(StorytellerData data)
	{
		if (!data.HasFloat(variableID))
		{
			Debug.LogError("Trying to get Float variable that doesn't exist " + variableID);
			return 0.0f;
		}

		return data.GetFloat(variableID);
	}

	public override string GetStringValue(StorytellerData data)
	{
		if (!data.HasString(variableID))
		{
			Debug.LogError("Trying to get String variable that doesn't exist " + variableID);
			return null;
		}

		return data.GetString(variableID);
	}
}
