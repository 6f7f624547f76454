// Stands in for the DynamoDB service's expression language: the part of it that the game's filters and conditions use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Amazon.DynamoDBv2.Model;
using Amazon.Runtime;
using Newtonsoft.Json;
using Item = System.Collections.Generic.Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue>;

namespace Amazon.DynamoDBv2
{
	/// <summary>
	/// Conditions: comparisons (= &lt;&gt; &lt; &lt;= &gt; &gt;=), BETWEEN, IN, AND, OR, NOT, parentheses, attribute_exists,
	/// attribute_not_exists, begins_with, contains. Updates: SET a = b [+|- c], REMOVE a, ADD a b. Names are attribute
	/// names as written, values :placeholders. A comparison with a missing attribute is false.
	/// </summary>
	internal class DynamoDBExpression
	{
		/// <summary>
		/// The tokens hold no # and keep dots inside names. So #placeholders from
		/// ExpressionAttributeNames are refused as invalid, and a.b is read as one attribute whose
		/// name contains a dot, not as the service's nested path.
		/// </summary>
		static readonly Regex Token = new Regex(@"\s*(<>|<=|>=|[=<>(),+-]|:\w+|[A-Za-z_][\w.]*)");
		readonly List<string> _tokens = new List<string>();
		readonly string _text;
		readonly Item _item, _values;
		int _next;

		DynamoDBExpression(string text, Item item, Item values)
		{
			_text = text;
			_item = item;
			_values = values;
			int at = 0;
			for (Match match = Token.Match(text); match.Success && match.Index == at; match = match.NextMatch())
			{
				_tokens.Add(match.Groups[1].Value);
				at = match.Index + match.Length;
			}
			if (text.Substring(at).Trim().Length > 0)
				throw Invalid();
		}

		public static bool Test(string text, Item item, Item values)
		{
			if (string.IsNullOrWhiteSpace(text))
				return true;
			DynamoDBExpression expression = new DynamoDBExpression(text, item, values);
			bool result = expression.Or();
			if (expression.Peek() != null)
				throw expression.Invalid();
			return result;
		}

		public static void Update(string text, Item item, Item values)
		{
			DynamoDBExpression expression = new DynamoDBExpression(text ?? "", item, values);
			string clause = null;
			while (expression.Peek() != null)
			{
				string name = expression.Next();
				// Only SET, REMOVE and ADD are known. The service's DELETE clause and its SET
				// functions if_not_exists and list_append are not understood here.
				if (Regex.IsMatch(name, "^(SET|REMOVE|ADD)$", RegexOptions.IgnoreCase))
					clause = name.ToUpperInvariant();
				else if (name == ",")
					continue;
				else if (clause == "SET")
				{
					expression.Expect("=");
					AttributeValue value = expression.Operand();
					if (expression.Accept("+"))
						value = Sum(value, expression.Operand(), 1);
					else if (expression.Accept("-"))
						value = Sum(value, expression.Operand(), -1);
					item[name] = value;
				}
				else if (clause == "REMOVE")
					item.Remove(name);
				else if (clause == "ADD")
				{
					AttributeValue amount = expression.Operand(), old;
					item[name] = !item.TryGetValue(name, out old) ? amount
						: amount.SS != null ? new AttributeValue { SS = old.SS.Union(amount.SS).ToList() } : Sum(old, amount, 1);
				}
				else
					throw expression.Invalid();
			}
		}

		bool Or()
		{
			bool result = And();
			while (Accept("OR"))
				result = And() | result;
			return result;
		}

		bool And()
		{
			bool result = Condition();
			while (Accept("AND"))
				result = Condition() & result;
			return result;
		}

		bool Condition()
		{
			if (Accept("NOT"))
				return !Condition();
			if (Accept("("))
			{
				bool inner = Or();
				Expect(")");
				return inner;
			}
			if (_tokens.ElementAtOrDefault(_next + 1) == "(")
			{
				string function = Next().ToLowerInvariant();
				Expect("(");
				AttributeValue path = Operand(), operand = Accept(",") ? Operand() : null;
				Expect(")");
				// Of the service's condition functions only these four exist here; size and
				// attribute_type end in Invalid expression.
				switch (function)
				{
					case "attribute_exists": return path != null;
					case "attribute_not_exists": return path == null;
					case "begins_with": return path != null && path.S != null && operand.S != null && path.S.StartsWith(operand.S, StringComparison.Ordinal);
					// contains looks only at S and SS, so it is false on a number set or a list,
					// where the service also finds members.
					case "contains": return path != null && operand.S != null && (path.S != null && path.S.Contains(operand.S) || path.SS != null && path.SS.Contains(operand.S));
				}
				throw Invalid();
			}
			AttributeValue left = Operand();
			if (Accept("BETWEEN"))
			{
				AttributeValue low = Operand();
				Expect("AND");
				AttributeValue high = Operand();
				return Compare(left, low) >= 0 && Compare(left, high) <= 0;
			}
			if (Accept("IN"))
			{
				Expect("(");
				bool found = false;
				do found |= Compare(left, Operand()) == 0; while (Accept(","));
				Expect(")");
				return found;
			}
			string comparison = Next();
			int? order = Compare(left, Operand());
			switch (comparison)
			{
				case "=": return order == 0;
				case "<>": return left != null && order != 0;
				case "<": return order < 0;
				case "<=": return order <= 0;
				case ">": return order > 0;
				case ">=": return order >= 0;
			}
			throw Invalid();
		}

		/// <summary>A :placeholder's value, or the item's attribute of that name (null when missing).</summary>
		AttributeValue Operand()
		{
			string token = Next();
			AttributeValue value;
			if (token.StartsWith(":"))
			{
				if (_values == null || !_values.TryGetValue(token, out value))
					throw new AmazonServiceException("An expression attribute value used in expression is not defined: " + token);
				return value;
			}
			if (!char.IsLetter(token[0]) && token[0] != '_')
				throw Invalid();
			return _item.TryGetValue(token, out value) ? value : null;
		}

		/// <summary>Order of two numbers or two strings; 0 for other equal values; null when missing or not comparable.</summary>
		static int? Compare(AttributeValue a, AttributeValue b)
		{
			if (a == null || b == null)
				return null;
			if (a.N != null && b.N != null)
				return Number(a).CompareTo(Number(b));
			if (a.S != null && b.S != null)
				return string.CompareOrdinal(a.S, b.S);
			return JsonConvert.SerializeObject(a) == JsonConvert.SerializeObject(b) ? 0 : (int?)null;
		}

		static decimal Number(AttributeValue value) { return decimal.Parse(value.N, NumberStyles.Float, CultureInfo.InvariantCulture); }

		static AttributeValue Sum(AttributeValue a, AttributeValue b, int sign)
		{
			return new AttributeValue { N = (Number(a) + sign * Number(b)).ToString(CultureInfo.InvariantCulture) };
		}

		string Peek() { return _next < _tokens.Count ? _tokens[_next] : null; }

		string Next()
		{
			if (_next >= _tokens.Count)
				throw Invalid();
			return _tokens[_next++];
		}

		bool Accept(string token)
		{
			if (!string.Equals(Peek(), token, StringComparison.OrdinalIgnoreCase))
				return false;
			_next++;
			return true;
		}

		void Expect(string token)
		{
			if (!Accept(token))
				throw Invalid();
		}

		AmazonServiceException Invalid() { return new AmazonServiceException("Invalid expression: " + _text); }
	}
}
