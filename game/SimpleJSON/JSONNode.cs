using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A node of a parsed JSON text: an object (JSONClass), an array (JSONArray) or a plain value
	/// (JSONData). Indexing a node that holds no such key or index gives null.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[string aKey] { get { return null; } }
		public virtual JSONNode this[int aIndex] { get { return null; } }
		public virtual string Value { get { return string.Empty; } }

		// 0 when the value is not a whole number.
		public int AsInt
		{
			get
			{
				int v;
				int.TryParse(Value, out v);
				return v;
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}
	}

	public class JSONClass : JSONNode
	{
		internal Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode n;
				items.TryGetValue(aKey, out n);
				return n;
			}
		}
	}

	public class JSONArray : JSONNode
	{
		internal List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < items.Count ? items[aIndex] : null; }
		}
	}

	public class JSONData : JSONNode
	{
		private string data;

		public JSONData(string aData)
		{
			data = aData;
		}

		public override string Value { get { return data; } }
	}

	/// <summary>
	/// Reads objects, arrays, strings with their escapes, numbers, true, false and null; numbers
	/// and the words are kept as their text.
	/// </summary>
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			int i = 0;
			return parseValue(aJSON, ref i);
		}

		static JSONNode parseValue(string s, ref int i)
		{
			skipSpace(s, ref i);
			if (s[i] == '{')
			{
				JSONClass obj = new JSONClass();
				i++;
				if (closes(s, ref i, '}'))
					return obj;
				while (true)
				{
					skipSpace(s, ref i);
					string key = parseString(s, ref i);
					skipSpace(s, ref i);
					expect(s, ref i, ':');
					obj.items[key] = parseValue(s, ref i);
					if (endOfList(s, ref i, '}'))
						return obj;
				}
			}
			if (s[i] == '[')
			{
				JSONArray arr = new JSONArray();
				i++;
				if (closes(s, ref i, ']'))
					return arr;
				while (true)
				{
					arr.items.Add(parseValue(s, ref i));
					if (endOfList(s, ref i, ']'))
						return arr;
				}
			}
			if (s[i] == '"')
				return new JSONData(parseString(s, ref i));

			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0)
				i++;
			if (i == start)
				throw new FormatException("JSON: unexpected '" + s[i] + "' at " + i);
			return new JSONData(s.Substring(start, i - start));
		}

		// True, and past it, at the closing bracket.
		static bool closes(string s, ref int i, char close)
		{
			skipSpace(s, ref i);
			if (s[i] != close)
				return false;
			i++;
			return true;
		}

		// After an item: true at the closing bracket, false at a comma.
		static bool endOfList(string s, ref int i, char close)
		{
			if (closes(s, ref i, close))
				return true;
			expect(s, ref i, ',');
			return false;
		}

		static string parseString(string s, ref int i)
		{
			expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (s[i] != '"')
			{
				char c = s[i++];
				if (c == '\\')
				{
					c = s[i++];
					switch (c)
					{
						case 'b': c = '\b'; break;
						case 'f': c = '\f'; break;
						case 'n': c = '\n'; break;
						case 'r': c = '\r'; break;
						case 't': c = '\t'; break;
						case 'u':
							c = (char)Convert.ToInt32(s.Substring(i, 4), 16);
							i += 4;
							break;
					}
				}
				sb.Append(c);
			}
			i++;
			return sb.ToString();
		}

		static void expect(string s, ref int i, char c)
		{
			if (s[i] != c)
				throw new FormatException("JSON: expected '" + c + "' at " + i);
			i++;
		}

		static void skipSpace(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}
	}
}
