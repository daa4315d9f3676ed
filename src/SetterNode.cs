/*
 * Writes one story variable into StorytellerData, either while a passage is built or when a link
 * runs its setters. Boolean and String types always overwrite the stored value. For the Float
 * type, the chosen operator is applied to the stored value.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SetterNode : StoryNode
{
	public VariableType type;
	public string variableID;
	public SetterOperator operation;
	public bool booleanValue;
	public float floatValue;
	public string stringValue;

	/// <summary>
	/// Building a passage runs the setter at once. It adds no lines or links.
	/// </summary>
	public override void Build(StorytellerData data, List<string> lines, List<LinkNode> links)
	{
		Execute(data);
	}

	public void Execute(StorytellerData data)
	{
		if (type == VariableType.Boolean)
		{
			data.SetBoolean(variableID, booleanValue);
		}
		else if (type == VariableType.String)
		{
			data.SetString(variableID, stringValue);
		}
		else if (type == VariableType.Float)
		{
			if (operation == SetterOperator.Equal)
			{
				data.SetFloat(variableID, floatValue);
			}
			else if (operation == SetterOperator.PlusEquals)
			{
				// The compound operators read the current value first, so the id must already be
				// in the float store, because GetFloat indexes the dictionary directly. Example:
				// with 3 stored and floatValue 2, PlusEquals stores 5.
				data.SetFloat(variableID, data.GetFloat(variableID) + floatValue);
			}
			else if (operation == SetterOperator.MinusEquals)
			{
				data.SetFloat(variableID, data.GetFloat(variableID) - floatValue);
			}
			else if (operation == SetterOperator.TimesEquals)
			{
				data.SetFloat(variableID, data.GetFloat(variableID) * floatValue);
			}
			else if (operation == SetterOperator.DivideEquals)
			{
				data.SetFloat(variableID, data.GetFloat(variableID) / floatValue);
			}
		}
	}
}
