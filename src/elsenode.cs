/*
 * A fallback branch whose Evaluate always returns true.
 */
using System;

[System.Serializable]
public class ElseNode : BranchingNode
{
	public override bool Evaluate(StorytellerData data)
	{
		return true;
	}
}
