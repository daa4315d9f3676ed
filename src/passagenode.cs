/*
 * Holds one passage and rebuilds its visible lines and links from its child nodes against the
 * current story state.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class PassageNode : StoryNode
{
	public string title;
	public string[] tags;
	public string body;
	public List<string> lines; //lines after processing nodes
	public List<LinkNode> links; //links after processing nodes

	protected override void Init()
	{
		base.Init();

		tags = new string[0];
		title = string.Empty;
		body = string.Empty;
		lines = new List<string>();
		links = new List<LinkNode>();
	}

	public void BuildPassage(StorytellerData data)
	{
		lines.Clear();
		links.Clear();

		for (int i = 0; i < children.Count; i++)
		{
			children[i].Build(data, lines, links);
		}

		// Each build adds one to this title's visit count, including builds run inline by a
		// display node.
		data.SetVisited(title);
	}
}
