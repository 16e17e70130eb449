/*
 * Holds a key-to-value table and converts it to and from text made of key:value pairs separated by
 * semicolons. Each value carries a one-letter type marker, e.g.
 * gifts_regular:3i;has_played_before:tb;.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class HastableSerializeAble 
{
	public Hashtable data = new Hashtable();
	
	public HastableSerializeAble() {}
	
	public void set(string key, object value)
	{
		if(data.Contains(key))
		{
			data.Remove(key);
		}
		
		data.Add(key, value);
	}
	
	public object get(string key)
	{
		if(!data.Contains(key))
		{
			return null;
		}
		
		return data[key];
	}
	
	public string getSerialized()
	{
		ICollection keys = data.Keys;
		String str = string.Empty;
		object value;
		
		foreach (string key in keys)
		{
			value = data[key];
			str += key + ":" + applyTypeMarker(value);
			str += ";";
		}
		
		return str;
	}
	
	public void setSerialized(string str)
	{
		var pars = str.Split(';');
		int n = pars.Length;
		string[] parArr;

		for (int i = 0; i < n; i++)
		{
			parArr = pars[i].Split(':');

			// The empty piece after the final semicolon is skipped, as is any pair whose key or
			// value contains a colon.
			if(parArr.Length != 2)
			{
				continue;
			}

			set(parArr[0], getTypeConverted(parArr[1]));
		}
	}
	
	private string applyTypeMarker(object value)
	{
		if(value is float)
		{
			return value + "f";
		}
		else if(value is int)
		{
			return value + "i";
		}
		else if(value is bool)
		{
			return ((bool)value ? "t" : "f") + "b";
		}
		else if(value is string)
		{
			return value + "s";
		}
		
		return string.Empty;
	}
	
	private object getTypeConverted(object rawValue)
	{
		if(!(rawValue is string))
		{
			return rawValue;
		}

		string str    = (string)rawValue;
		int    l      = str.Length;
		// The last character is the marker and the rest is the value; e.g. 12.5f parses to 12.5,
		// while an unrecognized marker such as in 7x yields null.
		char   marker = str[l-1];

		str           = str.Remove(l-1);

		if(marker == 'f') // float
		{
			return float.Parse(str);
		}
		else if(marker == 'i') // int
		{
		   	return Int32.Parse(str);
		}
		else if(marker == 'b') // bool
		{
			return (str == "t") ? true : false;
		}
		else if(marker == 's') // string
		{
			return str;
		}

		return null;
	}
}
