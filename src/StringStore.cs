using UnityEngine;
using System.Collections.Generic;
using System;

public class StringStore : MonoBehaviour
{
	static StringStore instance;
	bool initialised;
	Dictionary<string, string> strings;

	public static StringStore Instance
	{
		get
		{
			// Uses a StringStore already in the scene, otherwise creates one; either is initialised
			// here, before its own Start runs.
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(StringStore)) as StringStore;
				if (instance == null)
				{
					instance = new GameObject("StringStore", typeof(StringStore)).GetComponent(typeof(StringStore)) as StringStore;
				}
				instance.Initialise();
			}
			return instance;
		}
	}
	
	public void Initialise()
	{
		// The guard lets both the Instance getter and Start call this without reading the file
		// twice.
		if (initialised == false)
		{
			initialised = true;
			strings = new Dictionary<string, string>();
			ReadTextFile();
		}
	}
	
	void ReadTextFile()
	{
		TextAsset tr = Resources.Load("Strings") as TextAsset;
		if (tr != null)
		{
			string[] lines = tr.text.Split('\n');
			foreach (string line in lines)
			{
				// ignore lines with a comment
				if (line.StartsWith("/") == false)
				{
					// Splitting at the first ':' only, so a colon in the value is kept. A
					// repeated key makes Add throw, so the first definition wins and the line is
					// logged.
					if (line.Contains(":"))
					{
						string[] words = line.Split(new char[] { ':' }, 2);
						try
						{
							strings.Add(words[0].Trim(),words[1].Trim());
						}
						catch(Exception ex)
						{
							Debug.LogWarning("Problem reading line: "+ex.Message);
						}
					}
				}
			}
		}
		foreach(string s in strings.Keys)
		{
			Debug.Log(s);
		}
	}

	public static string ConvertPlaceholders(string input)
	{
		input = input.Replace("<nl>", Environment.NewLine);
		return input;
	}

	
	/// <summary>
	/// Throws if called before Initialise, since strings is still null; an unknown id gives an
	/// empty string.
	/// </summary>
	public string GetString(string id)
	{
		if (strings.ContainsKey(id))
		{
			string returnValue = strings[id];
			returnValue = ConvertPlaceholders(returnValue);
			return returnValue;
		}
		Debug.LogWarning(string.Format("Cannot read {0} from strings", id));
		return string.Empty;
	}
			
	/// <summary>
	/// Collects id, then id01, id02 and so on, stopping at the first missing number; unlike
	/// GetString, no placeholders are converted.
	/// </summary>
	public string[] GetStrings(string id)
	{
		List<string> returning = new List<string>();
		int counter = 0;
		bool searching = true;
		string searchFor = string.Empty;
		if (strings.ContainsKey(id))
		{
			returning.Add(strings[id]);
		}
		while (searching == true)
		{
			counter++;
			searchFor = id+counter.ToString("00");
			Debug.Log(searchFor);
			if (strings.ContainsKey(searchFor))
			{
				returning.Add(strings[searchFor]);
			}
			else
			{
				searching = false;
			}
		}
		return returning.ToArray();
	}


	// Use this for initialization
	void Start () {
		Initialise();
	}
}
