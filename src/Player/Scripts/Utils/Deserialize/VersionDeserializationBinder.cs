using System;

using System.Reflection;
using System.Runtime.Serialization;

/// <summary>
/// This is an object that will assist the Serializer and Deserializer of matching the appropiate data and the saved file.
/// </summary>
public sealed class VersionDeserializationBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
		if (!Utils.IsNullOrEmpty(assemblyName) && !Utils.IsNullOrEmpty(typeName))
		{
	        Type typeToDeserialize = null;
	        assemblyName = Assembly.GetExecutingAssembly().FullName;
	        // The following line of code returns the type.
	        
			typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));
	        return typeToDeserialize;
		}
		
		return null;
    }
}
