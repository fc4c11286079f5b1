/*
 * Stores named string values under a collection name that XmlSerializer writes as a CollectionName
 * attribute and a DataItems array. The typed setters and getters convert through strings using
 * invariant culture for numbers and bools and a fixed pattern for dates. Every access goes through
 * GetItemFromArray, which appends a missing name with the given default, so even a read can add an
 * entry.
 */
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

[XmlRoot("SAMDataCollection")]
public class SAMDataCollection
{
	/// <summary>
	/// Names are meant to be unique. If XML supplies the same name twice, only the first item is
	/// ever found.
	/// </summary>
	List<SAMDataItem> dataItems;
	string collectionName;

	public SAMDataCollection()
	{
		dataItems = new List<SAMDataItem>();
	}

	[XmlAttribute("CollectionName")]
	public string CollectionName
	{
		get { return collectionName; }
		set { collectionName = value; }
	}

	[XmlArray("DataItems"), XmlArrayItem("DataItem")]
	public List<SAMDataItem> DataItems
	{
		get { return dataItems; }
		set { dataItems = value; }
	}

	public void Clear()
	{
		this.DataItems.Clear();
	}

	/// <summary>
	/// A linear search returns the first item with a matching name. Otherwise it appends a new item
	/// holding defaultValue and returns that item. SetValue passes its own value as the default, so
	/// a new item is created already holding it. If the name is missing and defaultValue is a null
	/// string, ToString throws NullReferenceException.
	/// </summary>
	SAMDataItem GetItemFromArray(string dataItemName, string defaultValue)
	{
		SAMDataItem searchFor = null;
		foreach (SAMDataItem di in dataItems)
		{
			if (di.DataItemName == dataItemName)
			{
				searchFor = di;
				return searchFor;
			}
		}
		searchFor = new SAMDataItem();
		searchFor.DataItemName = dataItemName;
		searchFor.DataItemValue = defaultValue.ToString();
		dataItems.Add(searchFor);
		return searchFor;
	}

	#region Data Set/Get functions
	public void SetValue(string dataItemName, string dataItemValue)
	{
		SAMDataItem searchFor = GetItemFromArray(dataItemName, dataItemValue);
		searchFor.DataItemValue = dataItemValue;
	}

	public string GetValueAsString(string dataItemName, string defaultValue)
	{
		SAMDataItem searchFor = GetItemFromArray(dataItemName, defaultValue);
		return searchFor.DataItemValue;
	}

	public void SetValue(string dataItemName, float dataItemValue)
	{
		// Invariant culture stores 1.5 as "1.5" whatever the device locale, matching the parse in
		// GetValueAsFloat.
		CultureInfo inG = CultureInfo.InvariantCulture;
		string val = dataItemValue.ToString(inG);
		SAMDataItem searchFor = GetItemFromArray(dataItemName, val);
		searchFor.DataItemValue = val;
	}

	public float GetValueAsFloat(string dataItemName, float defaultValue)
	{
		CultureInfo inG = CultureInfo.InvariantCulture;
		string val = defaultValue.ToString(inG);
		SAMDataItem searchFor = GetItemFromArray(dataItemName, val);
		// Throws FormatException if the stored text is not a number, for example after a string
		// SetValue under the same name.
		return float.Parse(searchFor.DataItemValue, inG);
	}

	public void SetValue(string dataItemName, int dataItemValue)
	{
		CultureInfo inG = CultureInfo.InvariantCulture;
		string val = dataItemValue.ToString(inG);
		SAMDataItem searchFor = GetItemFromArray(dataItemName, val);
		searchFor.DataItemValue = val;
	}

	public void SetValue(string dataItemName, DateTime dataItemValue)
	{
		// The pattern keeps whole seconds only, so 12:30:45.8 is stored as "12:30:45" and reads
		// back without the fraction.
		string val = dataItemValue.ToString("yyyy-MM-dd HH:mm:ss");
		SAMDataItem searchFor = GetItemFromArray(dataItemName, val);
		searchFor.DataItemValue = val;
	}

	public DateTime GetValueAsDateTime(string dataItem, DateTime defaultValue)
	{
		string val = defaultValue.ToString("yyyy-MM-dd HH:mm:ss");
		SAMDataItem searchFor = GetItemFromArray(dataItem, val);
		return DateTime.Parse(searchFor.DataItemValue);
	}
	
	
	public int GetValueAsInt(string dataItemName, int defaultValue)
	{
		CultureInfo inG = CultureInfo.InvariantCulture;
		string val = defaultValue.ToString(inG);
		SAMDataItem searchFor = GetItemFromArray(dataItemName, val);
		return int.Parse(searchFor.DataItemValue, inG);
	}
			
	public void SetValue(string dataItemName, bool dataItemValue)
	{
		CultureInfo inG = CultureInfo.InvariantCulture;
		// Stored as "True" or "False". bool.Parse accepts these in any letter case.
		string val = dataItemValue.ToString(inG);
		SAMDataItem searchFor = GetItemFromArray(dataItemName, val);
		searchFor.DataItemValue = val;
	}
			
	public bool GetValueAsBool(string dataItemName, bool defaultValue)
	{
		CultureInfo inG = CultureInfo.InvariantCulture;
		string val = defaultValue.ToString(inG);
		SAMDataItem searchFor = GetItemFromArray(dataItemName, val);
		return bool.Parse(searchFor.DataItemValue);
	}
	#endregion
}

/// <summary>
/// One name/value pair, both serialized as XML attributes and both starting as empty strings.
/// </summary>
public class SAMDataItem {

	#region Variables
	string dataItemName = string.Empty;
	string dataItemValue = string.Empty;
	#endregion
	
	#region Properties
	[XmlAttribute("DataItemName")]
	public string DataItemName 
	{
		get { return dataItemName; }
		set { dataItemName = value; }
	}
	
	[XmlAttribute("DataItemValue")]
	public string DataItemValue 
	{
		get { return dataItemValue; }
		set { dataItemValue = value; }
	}
	#endregion
}
