/*
 * Keeps named SAMDataCollection objects and serializes the whole store as one XML document through
 * XmlSerializer. The document is saved either to a file under Application.persistentDataPath or to
 * a PlayerPrefs string. Load and LoadFromPlayerPrefs each record where the store came from, and
 * Save writes back to that place. A store built by the constructor has no file name until
 * SetFileName is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

[XmlRoot("DataStore")]
public class SAMDataStore
{
	List<SAMDataCollection> dataCollections = null;
	
	string fileName;
	
	/// <summary>
	/// These fields are private, so XmlSerializer skips them. Only LoadFromPlayerPrefs sets them,
	/// after deserializing.
	/// </summary>
	bool usingPlayerPrefs = false;
	string playerPrefsName = string.Empty;
			
	public SAMDataStore()
	{
		dataCollections = new List<SAMDataCollection>();
		Debug.Log(Application.persistentDataPath);
	}
	
	public void SetFileName(string fileName)
	{
		this.fileName = fileName;
	}
	
	#region Properties
	/// <summary>
	/// This spelling is the element name in saved XML. Changing it stops existing saves from
	/// loading their collections.
	/// </summary>
	[XmlArray("DataCollectons"), XmlArrayItem("DataCollection")]
	public List<SAMDataCollection> DataCollections 
	{
		get { return dataCollections; }
		set { dataCollections = value; }
	}

	/// <summary>
	/// Each collection's items are cleared first, so any collection still referenced elsewhere also
	/// comes back empty.
	/// </summary>
	public void Clear()
	{
		foreach(SAMDataCollection di in this.DataCollections)
		{
			di.Clear();
		}
		this.DataCollections.Clear();
	}
			
	/// <summary>
	/// Returns the first collection with this name, or creates and adds one, so the result is never
	/// null.
	/// </summary>
	public SAMDataCollection SAMDataCollection(string collectionName)
	{
		foreach (SAMDataCollection gd in dataCollections)
		{
			if (gd.CollectionName == collectionName)
				return gd;
		}
		SAMDataCollection ddsearchFor = new SAMDataCollection();
		ddsearchFor.CollectionName = collectionName;
		this.dataCollections.Add(ddsearchFor);
		return ddsearchFor;
	}
	#endregion
	
	#region Serialization/Deserialization
	public string XmlString()
	{
		XmlSerializer xs = new XmlSerializer(typeof(SAMDataStore));
		StringWriter sw = new StringWriter();
		xs.Serialize(sw, this);
		// Closing a StringWriter keeps its buffer, so ToString still returns the XML.
		sw.Close();
		return sw.ToString();
	}
			
	public static SAMDataStore CreateFromString(string xml)
	{
		XmlSerializer xs = new XmlSerializer(typeof(SAMDataStore));
		SAMDataStore returnValue = xs.Deserialize(new StringReader(xml)) as SAMDataStore;
		return returnValue;
	}
	#endregion

	#region Save/Read
	/// <summary>
	/// Path.Combine throws ArgumentNullException while fileName is unset.
	/// </summary>
	public string SaveFileName {
		get{
			return Path.Combine(Application.persistentDataPath, fileName);
		}
	}

	public void Save()
	{
		if (usingPlayerPrefs == true)
		{
			PlayerPrefs.SetString(playerPrefsName, XmlString());
		}
		else
		{
			using (StreamWriter outfile = 
			       new StreamWriter(SaveFileName)) 
			{
				outfile.Write(XmlString());
			}
		}
	}
	
	public static SAMDataStore LoadFromPlayerPrefs(string keyName)
	{
		SAMDataStore returnValue = null;
		// "none" stands for an absent key and yields an empty store; a stored value of exactly
		// "none" does too.
		string prefsString = PlayerPrefs.GetString(keyName, "none");
		if (prefsString == "none")
		{
			returnValue = new SAMDataStore();
		}
		else
		{
			returnValue = CreateFromString(prefsString);
		}
		returnValue.usingPlayerPrefs = true;
		returnValue.playerPrefsName = keyName;
		return returnValue;		
	}
	
	public static SAMDataStore Load(string fileName)
	{
		string filePath = Path.Combine(Application.persistentDataPath, fileName);
		
		SAMDataStore returnValue = null;
		
		
		// A missing file yields an empty store. An unreadable or malformed file is logged and also
		// yields an empty store, which the next Save overwrites. Either way the file name is set.
		if (!File.Exists(filePath))
		{
			returnValue = new SAMDataStore();
			returnValue.SetFileName(fileName);
		}
		else
		{
			try
			{
				using (StreamReader outfile = 
				       new StreamReader(filePath)) 
				{
					string inputString = outfile.ReadToEnd();

					returnValue = CreateFromString(inputString);
					returnValue.SetFileName(fileName);
				}
			} catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				returnValue = new SAMDataStore();
				returnValue.SetFileName(fileName);
			}
		}
		
		return returnValue;
	}
	#endregion
}
