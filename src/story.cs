/*
 * An asset that maps passage titles to passage nodes through two parallel lists. The lists must
 * stay in the same order and at the same length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable, CreateAssetMenu]
public class Story : ScriptableObject
{
	public TextAsset tweeFile;
	public string startingPassage;

	//Dictionary equivalents for easier editing in the inspector
	[SerializeField]
	List<string> keys;
	[SerializeField]
	List<PassageNode> values;

	public int NumberOfPassages
	{
		get
		{
			return values.Count;
		}
	}

	public void AddPassage(PassageNode passageNode)
	{
		// Duplicate titles are accepted, and a lookup by title returns the first one added.
		keys.Add(passageNode.title);
		values.Add(passageNode);
	}

	public PassageNode GetPassage(int index)
	{
		if (index < values.Count)
			return values[index];

		return null;
	}

	public PassageNode GetPassage(string passageName)
	{
		int passageIndex = keys.IndexOf(passageName);
		return (passageIndex >= 0) ? values[passageIndex] : null;
	}

	public bool HasPassage(string passageName)
	{
		return keys.IndexOf(passageName) >= 0;
	}

	/// <summary>
	/// Creates the lists when none were deserialized, so a new asset can take passages.
	/// </summary>
	void OnEnable()
	{
		if (keys == null)
		{
			keys = new List<string>();
		}

		if (values == null)
		{
			values = new List<PassageNode>();
		}
	}
}
