using System;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

/// <summary>
/// This is an object that will assist the Serializer and Deserializer of matching the appropiate data and the saved file.
/// It binds only the types that the save files (SavedGameData, GridSerializer) and the level files (LevelSaveData) hold
/// and refuses any other type.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
	/// <summary>
	/// Each type the formatter names needs its own entry, including nested enums and generic lists.
	/// A new type in a saved field must be added here.
	/// </summary>
	private static readonly Type[] SavedTypes = new Type[]
	{
		typeof(SavedGameData), typeof(LevelMetaData), typeof(GridSerializer), typeof(GridCell),
		typeof(LevelSaveData), typeof(LevelSettingsData), typeof(GridObjectSaveData), typeof(WaveData), typeof(CreepData), typeof(StoryData),
		typeof(WeatherController.WeatherType), typeof(Creep.CreepType), typeof(StoryData.ShowTime),
		typeof(List<GridObjectSaveData>), typeof(List<WaveData>), typeof(List<CreepData>), typeof(List<StoryData>)
	};

    /// <summary>
    /// Any unlisted type, or an empty name, throws. That aborts the whole read, which AceSerializer
    /// then logs.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
		if (!Utils.IsNullOrEmpty(assemblyName) && !Utils.IsNullOrEmpty(typeName))
		{
	        // The names are compared without their assemblies, so that a file of any version of the game matches
	        string savedName = WithoutAssemblies(typeName);
	        foreach (Type savedType in SavedTypes)
	        {
	        	if (WithoutAssemblies(savedType.FullName) == savedName)
	        	{
	        		return savedType;
	        	}
	        }
		}
		
		throw new SerializationException("A saved file may not hold the type " + typeName);
    }

	private static string WithoutAssemblies(string typeName)
	{
		// Removes every run from a comma up to the next bracket, on both sides of the comparison.
		// For example, "List`1[[WaveData, Assembly-CSharp]]" becomes "List`1[[WaveData]]".
		return Regex.Replace(typeName, @",[^\[\]]*", string.Empty);
	}
}
