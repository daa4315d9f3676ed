/*
 * A link the reader can follow to another passage, which can run setters when it is taken. Choice
 * and Action links are left out of builds once selected; plain links always appear.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class LinkNode : StoryNode
{
	public string toPassage;
	public string text;
	public LinkType type;
	public SetterNode[] setters;
	public string linkID;

	protected override void Init()
	{
		base.Init();

		toPassage = string.Empty;
		text = string.Empty;
		setters = new SetterNode[0];
		type = LinkType.Link;
	}

	public override void Build(StorytellerData data, List<string> lines, List<LinkNode> links)
	{
		bool addLink = true;

		if (type == LinkType.Action && data.SelectedAction(linkID))
		{
			addLink = false;
		}
		else if (type == LinkType.Choice && data.SelectedChoice(linkID))
		{
			addLink = false;
		}

		if (addLink) links.Add(this);
	}

	/// <summary>
	/// Records the selection under linkID so later builds hide this link, then runs each setter in
	/// array order.
	/// </summary>
	public void Execute(StorytellerData data)
	{
		if (type == LinkType.Choice)
		{
			data.SelectChoice(linkID);
		}
		else if (type == LinkType.Action)
		{
			data.SelectAction(linkID);
		}

		for (int i = 0; i < setters.Length; i++)
		{
			setters[i].Execute(data);
		}
	}
}
