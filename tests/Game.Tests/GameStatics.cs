using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// The game's static fields outlive EngineHost.Reset. Tests that start the game in their own process
// put them back to the values they had before any game code ran, as a new start has them.
public static class GameStatics
{
	private static readonly List<KeyValuePair<FieldInfo, object>> s_firstValues = new List<KeyValuePair<FieldInfo, object>>();

	// Runs when the test assembly loads, before any test runs game code.
	[ModuleInitializer]
	internal static void Snapshot()
	{
		foreach (Type type in typeof(GameData).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
			{
				continue;
			}
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					s_firstValues.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
				}
			}
		}
	}

	public static void Reset()
	{
		foreach (KeyValuePair<FieldInfo, object> value in s_firstValues)
		{
			// A collection that started empty starts empty again.
			ICollection collection = value.Value as ICollection;
			value.Key.SetValue(null, collection != null && collection.Count == 0 && !(collection is Array)
				? Activator.CreateInstance(collection.GetType()) : value.Value);
		}
	}
}
