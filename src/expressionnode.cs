/*
 * The base for value sources. Callers check GetReturnType first, then call the matching getter.
 */
using System;

[System.Serializable]
public abstract class ExpressionNode : StoryNode
{
	public abstract VariableType GetReturnType(StorytellerData data);
	public abstract bool GetBooleanValue(StorytellerData data);
	public abstract float GetFloatValue(StorytellerData data);
	public abstract string GetStringValue(StorytellerData data);
}
