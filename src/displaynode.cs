using System;
using System.Collections.Generic;

[System.Serializable]
public class DisplayNode : StoryNode
{
	public Story story;
	public string passageTitle;

	protected override void Init()
	{
		base.Init();

		passageTitle = string.Empty;
	}

	/// <summary>
	/// Rebuilds the named passage inline and copies its lines and links into the caller's lists. It
	/// also counts a visit to that passage and reruns its setters. An unknown title adds nothing
	/// and logs a warning.
	/// </summary>
	public override void Build(StorytellerData data, List<string> lines, List<LinkNode> links)
	{
		PassageNode passageNode = story.GetPassage(passageTitle);
		if (passageNode == null)
		{
			UnityEngine.Debug.LogWarning("Can't display unknown passage: " + passageTitle);
			return;
		}
		passageNode.BuildPassage(data);

		for (int i = 0; i < passageNode.lines.Count; i++)
		{
			lines.Add(passageNode.lines[i]);
		}

		for (int i = 0; i < passageNode.links.Count; i++)
		{
			links.Add(passageNode.links[i]);
		}
	}
}
