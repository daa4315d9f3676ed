using System;

/// <summary>
/// Branching nodes are a special type of StoryNode that can jump to a number
/// of nodes IF a condition is met. These conditions are generally checks for
/// wether or not different things exist in Storyteller's data objects.
/// </summary>
[Serializable]
public abstract class BranchingNode : StoryNode {

	public ConditionalNode condition;

	/// <returns>True if the condition is met.</returns>
	public virtual bool Evaluate(StorytellerData data){
		// The condition must be set, or this call throws.
		return condition.Evaluate(data);
	}

}
