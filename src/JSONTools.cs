/*
 * Converts loosely typed values from deserialized JSON into concrete list and number types. It
 * also pretty-prints compact JSON text, indenting nested blocks by four spaces per level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class JSONTools
{
	private const string INDENT_STRING = "    ";
	
	public JSONTools()
	{
	}

	#region Object Readers

	/// <summary>
	/// A string is parsed as JSON text. A string whose parse result is not a list, or any non-list
	/// object, gives null.
	/// </summary>
	public static List<object> ReadList(object obj)
	{
		if(obj == null) { return null; }

		if(obj.GetType() == typeof(string))
		{
			return MiniJsonEL.Json.Deserialize(obj as string) as List<object>;
		}

		return obj as List<object>;
	}

	/// <summary>
	/// Only boxed long and int are read; a double or a string returns 0, and a long beyond int
	/// range is narrowed by the cast.
	/// </summary>
	public static int ReadInt(object obj)
	{
		if(obj == null) { return 0; }

		if(obj.GetType() == typeof(long))
		{
			return (int)((long)obj);
		}
		else if(obj.GetType() == typeof(int))
		{
			return (int)obj;
		}

		return 0;
	}
	public static uint ReadUInt(object obj)
	{
		if (obj == null)
		{
			return 0;
		}

		if (obj.GetType() == typeof (ulong))
		{
			return (uint) ((ulong) obj);
		}
		else if (obj.GetType() == typeof (uint))
		{
			return (uint) obj;
		}

		// Falls back to ReadInt so that boxed long and int are accepted too. A negative int is
		// converted by the uint cast rather than rejected.
		return (uint)ReadInt(obj);
	}

	public static double ReadDouble(object obj)
	{
		if(obj == null) { return 0.0; }

		if(obj.GetType() == typeof(long))
		{
			return (double)((long)obj);
		}
		else if(obj.GetType() == typeof(int))
		{
			return (double)((int)obj);
		}
		else if(obj.GetType() == typeof(float))
		{
			return (double)((float)obj);
		}
		else if(obj.GetType() == typeof(double))
		{
			return (double)obj;
		}
		return 0.0;
	}

	public static float ReadFloat(object obj)
	{
		return System.Convert.ToSingle(JSONTools.ReadDouble(obj));
	}

	#endregion

	#region Formatting

	/// <summary>
	/// Whitespace already in the input is copied through unchanged. An extra closer drives indent
	/// below zero, and Enumerable.Range then throws. For example, {"a":1} becomes {, a newline,
	/// four spaces, "a": 1, a newline and }.
	/// </summary>
	public static string FormatJson(string str) {
		var indent = 0;
		var quoted = false;
		var sb = new StringBuilder();
		for (var i = 0; i < str.Length; i++) {
			char ch = str[i];
			switch (ch) {
				case '{':
				case '[':
					sb.Append(ch);
					if (!quoted) {
						sb.AppendLine();
						Enumerable.Range(0, ++indent).ForEach(item => sb.Append(INDENT_STRING));
					}
					break;
				case '}':
				case ']':
					if (!quoted) {
						sb.AppendLine();
						Enumerable.Range(0, --indent).ForEach(item => sb.Append(INDENT_STRING));
					}
					sb.Append(ch);
					break;
				case '"':
					sb.Append(ch);
					bool escaped = false;
					var index = i;
					// Counts the backslashes right before the quote. An odd run escapes it, so
					// backslash-quote stays inside a string, while two backslashes followed by a
					// quote end it.
					while (index > 0 && str[--index] == '\\')
						escaped = !escaped;
					if (!escaped)
						quoted = !quoted;
					break;
				case ',':
					sb.Append(ch);
					if (!quoted) {
						sb.AppendLine();
						Enumerable.Range(0, indent).ForEach(item => sb.Append(INDENT_STRING));
					}
					break;
				case ':':
					sb.Append(ch);
					if (!quoted)
						sb.Append(" ");
					break;
				default:
					sb.Append(ch);
					break;
			}
		}
		return sb.ToString();
	}

	#endregion

}


static class MiniJsonExtensions
{
	/// <summary>
	/// Runs the action on each item in order. FormatJson uses it to write one indent per level.
	/// </summary>
	public static void ForEach<T>(this IEnumerable<T> ie, Action<T> action)
	{
		foreach (var i in ie)
		{
			action(i);
		}
	}
}
