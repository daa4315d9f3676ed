/*
 * Plays a story one line at a time and reports progress through UnityEvents, while StorytellerData
 * keeps variables, selections and visit counts. StartStory builds the starting passage, and
 * NextLine steps through its lines. When the lines run out, OnChoice fires if the passage has
 * links; otherwise the story ends. NextPassage runs the chosen link and builds the passage it
 * points to. The data can be saved to an XML string and restored from one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Storyteller : MonoBehaviour
{
	[System.Serializable]
	public class PassageEvent:UnityEngine.Events.UnityEvent<PassageNode> { }

	[System.Serializable]
	public class LineEvent : UnityEngine.Events.UnityEvent<string> { }

	/// <summary>
	/// OnStarted fires before the first passage is built, so listeners receive it before the first
	/// OnPassage and OnLine.
	/// </summary>
	public UnityEngine.Events.UnityEvent OnStarted;
	public UnityEngine.Events.UnityEvent OnEnded;
	public PassageEvent OnPassage;
	public LineEvent OnLine;
	public PassageEvent OnChoice;

	private Story activeStory;
	private PassageNode activePassage;
	/// <summary>
	/// An index into activePassage.lines. A value equal to the line count means every line has been
	/// shown.
	/// </summary>
	private int activeLine;

	public bool IsActive { get { return activeStory != null; } }
	public StorytellerData Data { get; private set; }

	void Awake()
	{
		// Data is created once per component and is never reset by EndStory or StartStory, so
		// variables and visit counts carry over between stories.
		Data = new StorytellerData();
	}

	public void StartStory(Story story)
	{
		// Starting while a story is running ends that story first, which fires OnEnded.
		if (activeStory != null) EndStory();

		if (story == null)
		{
			Debug.LogWarning("Attemping to start a null story.");
			return;
		}

		activeStory = story;
		OnStarted.Invoke();

		activePassage = story.GetPassage(story.startingPassage);
		ProcessCurrentPassage();
	}

	public void NextPassage()
	{
		// This form always follows the first link.
		NextPassage(0);
	}

	public void NextPassage(int choice)
	{
		if (activeStory == null || activePassage == null)
		{
			Debug.LogWarning("Attempting to continue a story that hasn't been started.");
			return;
		}

		// A passage with no links ends the story here. Otherwise choice must be a valid index into
		// the links from the last build.
		if (activePassage.links.Count == 0)
		{
			EndStory();
		}
		else
		{
			// The index counts only the links from the most recent build, so selected Choice and
			// Action links are not counted. Example: if the first of three choices was taken
			// earlier, index 0 now means the second.
			LinkNode linkNode = activePassage.links[choice];
			// The link's selection flag and setters are applied before the target passage builds,
			// so that passage's conditions see the changes.
			linkNode.Execute(Data);
			activePassage = activeStory.GetPassage(linkNode.toPassage);
			ProcessCurrentPassage();
		}
	}

	private void ProcessCurrentPassage()
	{
		// Building clears and refills the passage's lines and links and counts a visit, all before
		// OnPassage listeners run.
		activePassage.BuildPassage(Data);
		OnPassage.Invoke(activePassage);

		// Resetting to 0 makes ProcessCurrentLine emit the first line, or go straight to the
		// choices or the end when the passage has no lines.
		activeLine = 0;
		ProcessCurrentLine();
	}


	public void NextLine()
	{
		if (activeStory == null || activePassage == null)
		{
			Debug.LogWarning("Attempting to continue a passage that isn't active.");
			return;
		}

		// Each call moves forward one line. A call after the last line raises OnChoice, or ends
		// the story if there are no links.
		activeLine++;
		ProcessCurrentLine();
	}

	private void ProcessCurrentLine()
	{
		// Example: with 2 lines and 1 link, activeLine 0 and 1 emit lines, and activeLine 2 raises
		// OnChoice.
		if (activeLine < activePassage.lines.Count)
		{
			OnLine.Invoke(activePassage.lines[activeLine]);
		}
		else if (activePassage.links.Count > 0)
		{
			OnChoice.Invoke(activePassage);
		}
		else
		{
			EndStory();
		}
	}

	public void EndStory()
	{
		// Repeated calls fire OnEnded only once, since the first call clears activeStory.
		if (!IsActive) return;

		activeStory = null;
		activePassage = null;
		activeLine = 0;

		OnEnded.Invoke();
	}
}

/// <summary>
/// Holds the story state in a separate dictionary for each kind. Selections and visit counts are
/// keyed apart from the variables.
/// </summary>
public class StorytellerData
{
	[Serializable]
	public enum DataType
	{
		VariableBoolean,
		VariableFloat,
		VariableString,
		Choice,
		Action,
		Visited
	}

	[Serializable]
	public class DataEntry
	{
		public string key;
		/// <summary>
		/// The value is boxed as object. XmlSerializer writes its runtime type with it, so
		/// Deserialize can cast it back to bool, float, string or int.
		/// </summary>
		public object value;
		public DataType type;

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create entries while reading.
		/// </summary>
		public DataEntry()
		{
		}

		public DataEntry(string key, object value, DataType type)
		{
			this.key = key;
			this.value = value;
			this.type = type;
		}
	}

	Dictionary<string, bool> booleans;
	Dictionary<string, float> floats;
	Dictionary<string, string> strings;
	Dictionary<string, bool> choices;
	Dictionary<string, bool> actions;
	Dictionary<string, int> visited;

	public StorytellerData()
	{
		booleans = new Dictionary<string, bool>();
		floats = new Dictionary<string, float>();
		strings = new Dictionary<string, string>();
		choices = new Dictionary<string, bool>();
		actions = new Dictionary<string, bool>();
		visited = new Dictionary<string, int>();
	}
	
	public void SetBoolean(string id, bool boolValue)
	{
		// An id used by another variable kind only logs an error. The value is still stored,
		// leaving the id in two stores.
		if (floats.ContainsKey(id) || strings.ContainsKey(id))
		{
			Debug.LogError("Storyteller Error: Duplicate variable id detected for key '" + id + "'");
		}
		booleans[id] = boolValue;
	}

	public bool GetBoolean(string id)
	{
		// Indexes directly, so an unknown id throws KeyNotFoundException. Callers check HasBoolean
		// first.
		return booleans[id];
	}

	public bool HasBoolean(string id)
	{
		bool v; return booleans.TryGetValue(id, out v);
	}

	public void SetFloat(string id, float floatValue)
	{
		if (booleans.ContainsKey(id) || strings.ContainsKey(id))
		{
			Debug.LogError("Storyteller Error: Duplicate variable id detected for key '" + id + "'");
		}
		floats[id] = floatValue;
	}

	public float GetFloat(string id)
	{
		return floats[id];
	}

	public bool HasFloat(string id)
	{
		float v; return floats.TryGetValue(id, out v);
	}

	public void SetString(string id, string stringValue)
	{
		if (floats.ContainsKey(id) || booleans.ContainsKey(id))
		{
			Debug.LogError("Storyteller Error: Duplicate variable id detected for key '" + id + "'");
		}
		strings[id] = stringValue;
	}

	public string GetString(string id)
	{
		return strings[id];
	}

	public bool HasString(string id)
	{
		string v; return strings.TryGetValue(id, out v);
	}

	public bool SelectedChoice(string passageTitle)
	{
		// An unknown id reads as false, because TryGetValue leaves the default value.
		bool v; choices.TryGetValue(passageTitle, out v);
		return v;
	}

	public void SelectChoice(string passageTitle)
	{
		choices[passageTitle] = true;
	}

	public bool SelectedAction(string id)
	{
		bool v; actions.TryGetValue(id, out v);
		return v;
	}

	public void SelectAction(string id)
	{
		actions[id] = true;
	}

	public int GetVisited(string passageTitle)
	{
		// An unvisited title counts as 0, so SetVisited records 1 on the first build.
		int visitValue = 0;
		visited.TryGetValue(passageTitle, out visitValue);
		return visitValue;
	}

	public void SetVisited(string passageTitle)
	{
		int visitValue = GetVisited(passageTitle) + 1;
		visited[passageTitle] = visitValue;
	}

	public string Serialize()
	{
		//Count how many total items we have in the state
		int numItems = booleans.Count + floats.Count + strings.Count + choices.Count + actions.Count + visited.Count;

		//Create appropriately sized list
		List<DataEntry> state = new List<DataEntry>(numItems);

		//Copy the items into the state list
		foreach (string key in booleans.Keys)
		{
			state.Add(new DataEntry(key, booleans[key], DataType.VariableBoolean));
		}
		foreach (string key in floats.Keys)
		{
			state.Add(new DataEntry(key, floats[key], DataType.VariableFloat));
		}
		foreach (string key in strings.Keys)
		{
			state.Add(new DataEntry(key, strings[key], DataType.VariableString));
		}
		foreach (string key in choices.Keys)
		{
			state.Add(new DataEntry(key, choices[key], DataType.Choice));
		}
		foreach (string key in actions.Keys)
		{
			state.Add(new DataEntry(key, actions[key], DataType.Action));
		}
		foreach (string key in visited.Keys)
		{
			state.Add(new DataEntry(key, visited[key], DataType.Visited));
		}

		//Convert the list to xml
		System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<DataEntry>));
		// The result is one XML list of entries, each holding a key, a typed value and its kind.
		System.IO.StringWriter writer = new System.IO.StringWriter();
		serializer.Serialize(writer, state);

		//Return the xml
		return writer.ToString();
	}

	public void Deserialize(string xmlState)
	{
		//Empty all the dictionaries
		booleans.Clear();
		// All state is cleared first, so a restore replaces the state rather than merging into it.
		floats.Clear();
		strings.Clear();
		choices.Clear();
		actions.Clear();
		visited.Clear();

		//Convert the xml to a list of data points
		System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<DataEntry>));
		System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xmlState));
		// Malformed XML makes the serializer throw after the dictionaries have already been
		// emptied.
		List<DataEntry> state = (List<DataEntry>)serializer.Deserialize(reader);

		//Iterate through data points and refill the dictionaries
		foreach (DataEntry item in state)
		{
			if (item.type == DataType.VariableBoolean)
			{
				// An entry's kind picks its dictionary, and the cast expects the same boxed type
				// that Serialize wrote. A key that repeats within one kind keeps its last value.
				booleans[item.key] = (bool)item.value;
			}
			else if (item.type == DataType.VariableFloat)
			{
				floats[item.key] = (float)item.value;
			}
			else if (item.type == DataType.VariableString)
			{
				strings[item.key] = (string)item.value;
			}
			else if (item.type == DataType.Choice)
			{
				choices[item.key] = (bool)item.value;
			}
			else if (item.type == DataType.Action)
			{
				actions[item.key] = (bool)item.value;
			}
			else if (item.type == DataType.Visited)
			{
				visited[item.key] = (int)item.value;
			}
		}
	}
}
