/*
 * Turns Twee source text into a Story with TweeImporter and plays it with a Storyteller, comparing
 * the recorded lines and choices. Import builds a fresh story whose starting passage is "Start".
 * Teller records each line, each choice as "choice " followed by its link texts joined by commas,
 * and "ended". Play advances the story until it stops. Further tests check that StorytellerData
 * survives a round trip, and they cover condition operators and compound setters.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TweeImporterTests
{
	static Story Import(string twee)
	{
		Host.Clear();
		Story story = ScriptableObject.CreateInstance<Story>();
		story.tweeFile = new TextAsset(twee);
		story.startingPassage = "Start";
		TweeImporter.Import(story);
		return story;
	}

	static Storyteller Teller(List<string> events)
	{
		Storyteller storyteller = new GameObject("Storyteller").AddComponent<Storyteller>();
		storyteller.OnLine.AddListener(delegate (string line) { events.Add(line); });
		storyteller.OnChoice.AddListener(delegate (PassageNode passage) { events.Add("choice " + string.Join(", ", passage.links.ConvertAll(delegate (LinkNode link) { return link.text; }))); });
		storyteller.OnEnded.AddListener(delegate { events.Add("ended"); });
		return storyteller;
	}

	/// <summary>
	/// Plays the story to its end: the next line after each line, at each choice the next of the
	/// given links, or the first when none are left.
	/// </summary>
	static List<string> Play(Story story, params int[] choices)
	{
		List<string> events = new List<string>();
		Storyteller storyteller = Teller(events);
		storyteller.StartStory(story);
		int taken = 0;
		// The cap of 20 events ends a story that never finishes. The last entry is read without a
		// check, so StartStory must raise at least one line or choice.
		while (storyteller.IsActive && events.Count < 20)
		{
			// taken counts the indexes used so far; once the given indexes run out, every further
			// choice takes link 0.
			if (events[events.Count - 1].StartsWith("choice ")) storyteller.NextPassage(taken < choices.Length ? choices[taken++] : 0);
			else storyteller.NextLine();
		}
		return events;
	}

	[Fact]
	public void ImportedStoryPlaysAsWritten()
	{
		Story story = Import(@"
:: Start [intro stage]
<<set $name to ""Root"">>
<<set $reps = 2>>
<<set $reps *= 3>>
Hello $name, you did $reps reps.
<<if $reps gt 10>>
Too many.
<<elseif $reps lt 6>>
Too few.
<<else if $reps is 6 and $name eq ""Root"">>
Six it is.
<<else>>
Seven.
<<endif>>
[[Flex|Stage][$pumped to true]]
<<choice [[Bow|Bow]]>> <<choice [[Run|Run]]>>
<<actions [[Wave|Wave]] [[Smile|Smile]]>>

:: Bow
[[Back|Start]]

:: Wave
[[Back|Start]]

:: Stage
<<if $reps gt 10 or $pumped>>Pumped!<<endif>> <<display 'Cheer'>>

:: Cheer
The crowd cheers.
");
		// $reps goes from 2 to 2*3=6, so "gt 10" and "lt 6" both fail and the third branch
		// matches, since 6 is 6 and the name is Root.
		string[] start = { "Hello Root, you did 6 reps.", "Six it is." };

		// The choices 3, 0, 1, 0, 0 take Wave, Back, Bow, Back and then Flex, whose setter makes
		// $pumped true, so Stage's or-condition passes and displaying Cheer adds its line.
		Assert.Equal(new[] { "intro", "stage" }, story.GetPassage("Start").tags);
		// Taking an action hides only that action; taking a choice hides its passage's choices.
		Assert.Equal(new[] { start[0], start[1], "choice Flex, Bow, Run, Wave, Smile", "choice Back", start[0], start[1], "choice Flex, Bow, Run, Smile",
			"choice Back", start[0], start[1], "choice Flex, Smile", "Pumped!", "The crowd cheers.", "ended" }, Play(story, 3, 0, 1, 0, 0));
	}

	[Fact]
	public void DataSerializeAndDeserializeKeepEveryKindOfEntry()
	{
		StorytellerData data = new StorytellerData();
		data.SetBoolean("flexed", true);
		data.SetFloat("reps", 2.5f);
		data.SetString("name", "Root");
		data.SelectChoice("Stage");
		data.SelectAction("bow");
		data.SetVisited("Start");
		// Visiting a passage twice counts 2, so visits are counted rather than flagged.
		data.SetVisited("Start");

		StorytellerData copy = new StorytellerData();
		copy.SetBoolean("stale", true);
		// "stale" is gone afterwards, so deserializing replaces what the copy held instead of
		// merging into it.
		copy.Deserialize(data.Serialize());

		Assert.True(copy.GetBoolean("flexed"));
		Assert.Equal(2.5f, copy.GetFloat("reps"));
		Assert.Equal("Root", copy.GetString("name"));
		Assert.True(copy.SelectedChoice("Stage"));
		Assert.True(copy.SelectedAction("bow"));
		Assert.Equal(2, copy.GetVisited("Start"));
		Assert.False(copy.HasBoolean("stale"));
	}

	[Theory]
	[InlineData("2 gt 1", "yes")]
	[InlineData("1 neq \"1\"", "no")]
	[InlineData("true gt false", "no")]
	[InlineData("\"b\" gte \"a\"", "no")]
	public void ConditionIsFalseOnMismatchedTypesAndUnfitOperators(string condition, string expected)
	{
		// Only 2 gt 1 is true. A number against a string is false even under neq, and gt or gte on
		// booleans or strings is false too.
		Story story = Import(":: Start\n<<if " + condition + ">>yes<<else>>no<<endif>>");

		Assert.Equal(new[] { expected, "ended" }, Play(story));
	}

	[Theory]
	[InlineData("+=", "8")]
	[InlineData("-=", "4")]
	[InlineData("*=", "12")]
	[InlineData("/=", "3")]
	public void SetterCompoundOperatorsApplyToTheCurrentValue(string operation, string expected)
	{
		// $x starts at 6 and each operator applies 2 to it, giving 6+2=8, 6-2=4, 6*2=12 and 6/2=3;
		// the bare $x prints the result.
		Story story = Import(":: Start\n<<set $x to 6>><<set $x " + operation + " 2>>$x");

		Assert.Equal(new[] { expected, "ended" }, Play(story));
	}
}
