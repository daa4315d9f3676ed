/*
 * Builds at most one branch. These are its own children if its test passes, else the first else-if
 * that passes, else the else node when one is set.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class IfNode : BranchingNode
{
	public List<ElseIfNode> elseIfNodes;
	public ElseNode elseNode;

	protected override void Init()
	{
		base.Init();
		elseIfNodes = new List<ElseIfNode>();
	}

	public override void Build(StorytellerData data, List<string> lines, List<LinkNode> links)
	{
		if (Evaluate(data))
		{
			for (int i = 0; i < children.Count; i++)
			{
				children[i].Build(data, lines, links);
			}
		}
		else
		{
			for (int i = 0; i < elseIfNodes.Count; i++)
			{
				ElseIfNode elseIfNode = elseIfNodes[i];
				if (elseIfNode.Evaluate(data))
				{
					for (int j = 0; j < elseIfNode.children.Count; j++)
					{
						elseIfNode.children[j].Build(data, lines, links);
					}
					// Returning here skips the remaining else-ifs and the else node once a match
					// is found.
					return;
				}
			}

			if (elseNode != null)
			{
				for (int i = 0; i < elseNode.children.Count; i++)
				{
					elseNode.children[i].Build(data, lines, links);
				}
			}
		}
	}
}
