/*
 * Turns a list of expressions into one output line by joining the text of each value in order.
 */
using System;
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class LineNode : StoryNode
{
	public List<ExpressionNode> expressions;

	StringBuilder stringBuilder;

	/// <summary>
	/// The builder is private and not serialized, so it is made again in OnEnable, which runs after
	/// the asset loads.
	/// </summary>
	void OnEnable()
	{
		stringBuilder = new StringBuilder();
	}

	protected override void Init()
	{
		base.Init();

		expressions = new List<ExpressionNode>();
	}

	public override void Build(StorytellerData data, List<string> lines, List<LinkNode> links)
	{
		// One builder is cleared and reused on every build. Floats and booleans are added as their
		// ToString text, such as True or 2.5.
		stringBuilder.Remove(0, stringBuilder.Length);

		for (int i = 0; i < expressions.Count; i++)
		{
			ExpressionNode expressionNode = expressions[i];

			if (expressionNode.GetReturnType(data) == VariableType.String)
			{
				stringBuilder.Append(expressionNode.GetStringValue(data));
			}
			else if (expressionNode.GetReturnType(data) == VariableType.Float)
			{
				stringBuilder.Append(expressionNode.GetFloatValue(data));
			}
			else if (expressionNode.GetReturnType(data) == VariableType.Boolean)
			{
				stringBuilder.Append(expressionNode.GetBooleanValue(data));
			}
		}

		lines.Add(stringBuilder.ToString());
	}
}
