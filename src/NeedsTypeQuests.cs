/*
 * Serializable needs entry: an id and four string parameters, each defaulting to "null".
 */
using System;

[Serializable]
public class NeedsTypeQuests
{
	public string id = "null";
	public string param1 = "null";
	public string param2 = "null";
	public string param3 = "null";
	public string param4 = "null";
}
