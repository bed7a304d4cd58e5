/*
 * Builds and reads single-line XML-style tags with tab indentation; there is no escaping and there
 * are no attributes.
 */
using System;
public class VerySimpleXml
{
	/// <summary>
	/// Returns num tabs but never fewer than one, so 0 and 1 both give a single tab.
	/// </summary>
	public static string Indent(int num)
	{
		string s = "\t";
		for (int i = 0; i < num - 1; i++)
		{
			s += "\t";
		}
		return s;
	}

	public static string StartNode(string nodeName)
	{
		return '<' + nodeName + '>';
	}

	public static string StartNode(string nodeName, int indent)
	{
		return VerySimpleXml.Indent(indent) + VerySimpleXml.StartNode(nodeName);
	}

	public static string EndNode(string nodeName)
	{
		return "</" + nodeName + '>';
	}

	public static string EndNode(string nodeName, int indent)
	{
		return VerySimpleXml.Indent(indent) + VerySimpleXml.EndNode(nodeName);
	}

	/// <summary>
	/// Returns the text between the first start tag and the first end tag, so
	/// "&lt;a&gt;5&lt;/a&gt;" with "a" gives "5"; a missing end tag makes Substring throw.
	/// </summary>
	public static string NodeValue(string line, string nodeName)
	{
		string startTag = VerySimpleXml.StartNode(nodeName);
		string endTag = VerySimpleXml.EndNode(nodeName);
		int valueStart = line.IndexOf(startTag) + startTag.Length;
		return line.Substring(valueStart, line.IndexOf(endTag) - valueStart);
	}
}
