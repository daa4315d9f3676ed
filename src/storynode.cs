/*
 * The base node of the story tree. Create makes an instance, hides it in the hierarchy and runs
 * the virtual Init, so each subclass gets its default fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StoryNode : ScriptableObject
{
	public StoryNode parent;
	public List<StoryNode> children;

	protected virtual void Init()
	{
		children = new List<StoryNode>();
	}

	public virtual void Build(StorytellerData data, List<string> lines, List<LinkNode> links) { }

	public static T Create <T> () where T : StoryNode
	{
		T asset = CreateInstance<T>();
		asset.hideFlags = HideFlags.HideInHierarchy;
		asset.Init();
		
		return asset;
	}
}
