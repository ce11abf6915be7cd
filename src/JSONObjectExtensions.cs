/*
 * The game's own typed readers for JSONObject fields, called as extension methods on a node:
 * GetIntField, GetDoubleField, GetStringField, GetBoolField and GetObjectField each take a field
 * name and a fallback, and ToIntDictionary turns an object of numeric-named counts into a
 * Dictionary<int, int>. A missing field, a JSON null, a null node or a value that cannot be
 * converted gives the fallback. Numbers are also read from numeric strings, and strings from
 * numbers and bools. (Extensions.GetSafeInt/GetSafeString/GetSafeBool are the stricter older
 * variants and stay as they are.)
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public static class JSONObjectExtensions
{
	private static JSONObject Field(JSONObject json, string fieldName)
	{
		if (json == null) return null;
		JSONObject value = json.GetField(fieldName);
		return (value == null || value.IsNull) ? null : value;
	}

	/// <summary>
	/// A number is truncated toward zero (2.7 gives 2); a string is parsed as a whole or decimal
	/// number. Anything else gives fallback.
	/// </summary>
	public static int GetIntField(this JSONObject json, string fieldName, int fallback)
	{
		int value;
		return ReadInt(Field(json, fieldName), out value) ? value : fallback;
	}

	private static bool ReadInt(JSONObject v, out int value)
	{
		value = 0;
		if (v == null) return false;
		if (v.IsNumber)
		{
			value = (int)v.i;
			return true;
		}
		if (v.IsString)
		{
			if (int.TryParse(v.str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return true;
			double real;
			if (double.TryParse(v.str, NumberStyles.Float, CultureInfo.InvariantCulture, out real)
				&& real >= int.MinValue && real <= int.MaxValue)
			{
				value = (int)real;
				return true;
			}
		}
		return false;
	}

	/// <summary>A number at full double precision, or a string parsed as a number; otherwise fallback.</summary>
	public static double GetDoubleField(this JSONObject json, string fieldName, double fallback)
	{
		JSONObject v = Field(json, fieldName);
		if (v == null) return fallback;
		if (v.IsNumber) return v.d;
		if (v.IsString)
		{
			double parsed;
			if (double.TryParse(v.str, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed)) return parsed;
		}
		return fallback;
	}

	/// <summary>A string as it is; a number or bool as its JSON text; an object or array gives fallback.</summary>
	public static string GetStringField(this JSONObject json, string fieldName, string fallback)
	{
		JSONObject v = Field(json, fieldName);
		if (v == null) return fallback;
		if (v.IsString) return v.str;
		if (v.IsNumber || v.IsBool) return v.Print();
		return fallback;
	}

	/// <summary>A bool; a number counts as true when not zero; the strings "true"/"false" in any case.</summary>
	public static bool GetBoolField(this JSONObject json, string fieldName, bool fallback)
	{
		JSONObject v = Field(json, fieldName);
		if (v == null) return fallback;
		if (v.IsBool) return v.b;
		if (v.IsNumber) return v.d != 0.0;
		if (v.IsString)
		{
			bool parsed;
			if (bool.TryParse(v.str, out parsed)) return parsed;
		}
		return fallback;
	}

	/// <summary>
	/// The field's node, or when it is missing or JSON null, a new empty node of defaultType (an
	/// empty object or array, or a NULL node), so the result is never null.
	/// </summary>
	public static JSONObject GetObjectField(this JSONObject json, string fieldName, JSONObject.Type defaultType)
	{
		JSONObject v = Field(json, fieldName);
		return v ?? new JSONObject(defaultType);
	}

	/// <summary>
	/// An object's fields as id to count: each name parsed as an int and each value read as
	/// GetIntField does. Names that are not whole numbers and values that are not numbers are
	/// skipped. Empty for a null node or a node that is not an object.
	/// </summary>
	public static Dictionary<int, int> ToIntDictionary(this JSONObject json)
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		if (json == null || !json.IsObject) return result;
		for (int k = 0; k < json.keys.Count; k++)
		{
			int id, amount;
			if (!int.TryParse(json.keys[k], NumberStyles.Integer, CultureInfo.InvariantCulture, out id)) continue;
			if (!ReadInt(json.list[k], out amount)) continue;
			result[id] = amount;
		}
		return result;
	}
}
