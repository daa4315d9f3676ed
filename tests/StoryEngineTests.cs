/*
 * Builds a two-passage story in code and drives a Storyteller through it, recording each event it
 * raises and checking their order. The Text, Line and Passage helpers each create a node with
 * StoryNode.Create and fill it. The story's link runs a setter that sets "brave" to true. The
 * second passage branches on that variable and then displays a title that no passage has.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StoryEngineTests
{
	/// <summary>
	/// Wraps a string in a string-typed constant expression, the leaf that Line joins into one line
	/// of text.
	/// </summary>
	static ConstantExpressionNode Text(string text)
	{
		ConstantExpressionNode node = StoryNode.Create<ConstantExpressionNode>();
		node.returnType = VariableType.String;
		node.stringValue = text;
		return node;
	}

	/// <summary>
	/// The expected events show Line(Text("Hello, "), Text("carrot.")) raising OnLine once with
	/// "Hello, carrot.", its parts joined with no separator.
	/// </summary>
	static LineNode Line(params ExpressionNode[] expressions)
	{
		LineNode line = StoryNode.Create<LineNode>();
		line.expressions.AddRange(expressions);
		return line;
	}

	static PassageNode Passage(string title, params StoryNode[] children)
	{
		PassageNode passage = StoryNode.Create<PassageNode>();
		passage.title = title;
		passage.children.AddRange(children);
		return passage;
	}

	[Fact]
	public void StoryPlaysLinesTakesLinkAndBranchesOnVariable()
	{
		Host.Clear();
		SetterNode setter = StoryNode.Create<SetterNode>();
		setter.type = VariableType.Boolean;
		setter.variableID = "brave";
		setter.booleanValue = true;
		LinkNode link = StoryNode.Create<LinkNode>();
		link.text = "Go on";
		link.toPassage = "End";
		// Taking the link runs this setter, so "brave" is already true when End's if is evaluated
		// and "Brave!" is expected rather than "Timid.".
		link.setters = new SetterNode[] { setter };

		VariableExpressionNode brave = StoryNode.Create<VariableExpressionNode>();
		brave.variableID = "brave";
		IfNode ifNode = StoryNode.Create<IfNode>();
		ifNode.condition = StoryNode.Create<ConditionalNode>();
		ifNode.condition.expressionA = brave;
		ifNode.children.Add(Line(Text("Brave!")));
		ifNode.elseNode = StoryNode.Create<ElseNode>();
		ifNode.elseNode.children.Add(Line(Text("Timid.")));
		DisplayNode missing = StoryNode.Create<DisplayNode>();
		// "Nowhere" names no passage, and the expected events go straight from "Brave!" to
		// "ended", so this display adds no line.
		missing.passageTitle = "Nowhere";

		Story story = ScriptableObject.CreateInstance<Story>();
		story.startingPassage = "Start";
		story.AddPassage(Passage("Start", Line(Text("Hello, "), Text("carrot.")), Line(Text("Ready?")), link));
		story.AddPassage(Passage("End", ifNode, missing));
		// Set after the story is built, since the display node is given the story it looks titles
		// up in.
		missing.story = story;

		Storyteller storyteller = new GameObject("Storyteller").AddComponent<Storyteller>();
		List<string> events = new List<string>();
		storyteller.OnStarted.AddListener(delegate { events.Add("started"); });
		storyteller.OnLine.AddListener(delegate (string line) { events.Add(line); });
		storyteller.OnChoice.AddListener(delegate (PassageNode passage) { events.Add("choice " + passage.links[0].text); });
		storyteller.OnEnded.AddListener(delegate { events.Add("ended"); });

		// StartStory raises "started" and the first line; two NextLine calls give "Ready?" and the
		// choice; NextPassage follows the link; the last NextLine ends the story.
		storyteller.StartStory(story);
		storyteller.NextLine();
		storyteller.NextLine();
		storyteller.NextPassage();
		storyteller.NextLine();

		Assert.Equal(new[] { "started", "Hello, carrot.", "Ready?", "choice Go on", "Brave!", "ended" }, events);
		Assert.False(storyteller.IsActive);
	}
}
