using System;
public class VerySimpleXml
{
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

	public static string NodeValue(string line, string nodeName)
	{
		string text = VerySimpleXml.StartNode(nodeName);
		string str = VerySimpleXml.EndNode(nodeName);
		int num = line.IndexOf(text) + text.Length;
		return line.Substring(num, line.IndexOf(str) - num);
	}
}
