/*
 * Snapshots and restores static state so a fresh game can start in the same process. The first
 * call to statics records each non-constant static field of the given assemblies' types. For a
 * readonly field holding a non-Unity class instance from those assemblies, it also records every
 * instance field of that object. Collections also get a copy of their contents. Later calls write
 * the recorded values back, except into readonly fields, and clear and refill each recorded
 * collection so shared objects regain their original contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

static class Reset
{
	/// <summary>
	/// One entry per saved field: owner is null for statics, and items holds the collection
	/// contents or null.
	/// </summary>
	static List<(FieldInfo field, object owner, object value, object[] items)> _saved;

	public static void statics(params Assembly[] assemblies)
	{
		if (_saved == null)
		{
			_saved = new List<(FieldInfo, object, object, object[])>();
			foreach (FieldInfo field in fields(assemblies))
			{
				object value = field.GetValue(null);
				save(field, null, value);
				if (field.IsInitOnly && value != null && value.GetType().IsClass && Array.IndexOf(assemblies, value.GetType().Assembly) >= 0 && !(value is UnityEngine.Object))
				{
					foreach (FieldInfo inner in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						save(inner, value, inner.GetValue(value));
					}
				}
			}
			// The first call only records and restores nothing.
			return;
		}
		foreach ((FieldInfo field, object owner, object value, object[] items) in _saved)
		{
			// Readonly fields keep their current object, and their recorded collection contents
			// are still restored below.
			if (!field.IsInitOnly)
			{
				field.SetValue(owner, value);
			}
			if (items != null)
			{
				refill(value, items);
			}
		}
	}

	static void save(FieldInfo field, object owner, object value)
	{
		_saved.Add((field, owner, value, items(value)));
	}

	static IEnumerable<FieldInfo> fields(Assembly[] assemblies)
	{
		HashSet<Type> types = new HashSet<Type>();
		foreach (Assembly assembly in assemblies)
		{
			foreach (Type type in assembly.GetTypes())
			{
				// Skips open generic types, names starting with '<', and Reset itself, so its own
				// snapshot list is never captured or cleared. Constructed generic base types are
				// added so their statics are included.
				if (!type.ContainsGenericParameters && !type.Name.StartsWith("<") && type != typeof(Reset))
				{
					types.Add(type);
				}
				if (type.BaseType != null && type.BaseType.IsConstructedGenericType)
				{
					types.Add(type.BaseType);
				}
			}
		}
		foreach (Type type in types)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral)
				{
					yield return field;
				}
			}
		}
	}

	/// <summary>
	/// Dictionaries are copied as key/value entries. Other enumerables with a parameterless Clear,
	/// except strings and arrays, are copied as an item list. Anything else yields null and is
	/// restored by reference only.
	/// </summary>
	static object[] items(object value)
	{
		if (value is IDictionary dictionary)
		{
			List<object> entries = new List<object>();
			foreach (DictionaryEntry entry in dictionary)
			{
				entries.Add(entry);
			}
			return entries.ToArray();
		}
		if (value is IEnumerable sequence && !(value is string) && !(value is Array) && value.GetType().GetMethod("Clear", Type.EmptyTypes) != null)
		{
			List<object> list = new List<object>();
			foreach (object item in sequence)
			{
				list.Add(item);
			}
			return list.ToArray();
		}
		return null;
	}

	static void refill(object collection, object[] items)
	{
		if (collection is IDictionary dictionary)
		{
			dictionary.Clear();
			foreach (DictionaryEntry entry in items)
			{
				dictionary[entry.Key] = entry.Value;
			}
			return;
		}
		// Uses the first one-argument Add that GetMethods returns, so a list is cleared and
		// refilled in its saved order.
		collection.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(collection, null);
		foreach (MethodInfo add in collection.GetType().GetMethods())
		{
			if (add.Name == "Add" && add.GetParameters().Length == 1)
			{
				foreach (object item in items)
				{
					add.Invoke(collection, new[] { item });
				}
				return;
			}
		}
	}
}
