/*
 * A serializable pairing of a screen ID with a list of slot ID strings that starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class IAS_Grouping
{
	public int ScreenID{get;set;}
	private List<string> _SlotIDs = new List<string>();
	public List<string> SlotIDs{ get { return _SlotIDs; } set { _SlotIDs = value; } }
}
