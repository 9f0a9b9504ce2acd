using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Every method logs failures instead of throwing them.
/// </summary>
public class AceSerializer
{
    public AceSerializer()
    {
    }

    // Save using binary serializer
    public void SerializeObject<T>(string filename, object objectToSerialize)
    {
		
        Stream stream = null;
		
				try
				{
        // Open a file for writing
		stream = File.Open(filename, FileMode.Create);
		
        // Make a serializer, and serialize the object to the stream
        BinaryFormatter bFormatter = new BinaryFormatter();
		// The binder limits reading back to the listed saved types.
		bFormatter.Binder = new VersionDeserializationBinder();
		bFormatter.Serialize(stream, objectToSerialize);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("Failed to open: " + filename + "Exception: " + e.Message);
		}
		finally
		{
			if (stream != null)
			{
		        stream.Close();
			}
		}
			
    }
	
	/// <summary>
	/// Writes XML, replacing any existing file.
	/// </summary>
	public void SerializeObjectNotBinary<T>(string filename, T objectToSerialize) where T : class
    {
        TextWriter w = null;
		
		try
		{
			//Make the serializer
			XmlSerializer sz = new XmlSerializer(typeof(T));
			
			w = new StreamWriter(filename);
			sz.Serialize(w, objectToSerialize);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError("Failed to open: " + filename + "Exception: " + e.Message);
		}
		finally
		{
			if (w != null)
			{
				w.Close();
			}
		}
			
    }

    // Restore using binary serializer
    public T DeserializeObject<T>(string filename)
    {
        // On any failure this returns default(T), which is null for reference types, so callers
        // must check.
        T objectToSerialize = default(T);
        Stream stream = null;
		
		try
		{
        // Open the file that stream was saved into
         stream = File.Open(filename, FileMode.Open);
		
        // Make a serializer
        BinaryFormatter bFormatter = new BinaryFormatter();
		bFormatter.Binder = new VersionDeserializationBinder();
		
        // Deserialize the data from the stream.
        objectToSerialize = (T)bFormatter.Deserialize(stream);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError("Failed to open: " + filename + " Exception: " + e.Message);
		}
		finally
		{
			if (stream != null)
			{
        		stream.Close();
			}
		}
		
		return objectToSerialize;
    }
	
	public T DeserializeObject<T>(TextAsset file) where T : ISerializable
    {
        
		MemoryStream stream = new MemoryStream();
		T objectToSerialize = default(T);
		try
		{
	        // Open the file that stream was saved into
	        stream.Write(file.bytes, 0, file.bytes.Length);
			// Write leaves the position at the end, so the stream must be rewound before
			// deserializing.
			stream.Seek(0, SeekOrigin.Begin);
			
	        // Make a serializer
	        BinaryFormatter bFormatter = new BinaryFormatter();
			bFormatter.Binder = new VersionDeserializationBinder();
			
	        // Deserialize the data from the stream.
	        objectToSerialize = (T)bFormatter.Deserialize(stream);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError("Failed to open text asset. Exception: " + e.Message);
		}
		finally
		{
			if (stream != null)
			{
        		stream.Close();
			}
		}
		
		return objectToSerialize;
    }
	
	/// <summary>
	/// Returns null on any failure, including a missing file.
	/// </summary>
	public T DeserializeObjectNotBinary<T>(string file) where T : class
    {
		T ret = null;
    	FileStream fileStream = null;
		
		try
		{
			// Construct an instance of the XmlSerializer with the type
			// of object that is being deserialized.
			XmlSerializer mySerializer = new XmlSerializer(typeof(T));
			
			// Unknown elements and attributes are only logged and skipped; reading continues.
			mySerializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
		    mySerializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
			
			// To read the file, create a FileStream.
			fileStream = new FileStream(file, System.IO.FileMode.Open);
			// Call the Deserialize method and cast to the object type.
		 	ret = (T)mySerializer.Deserialize(fileStream);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError("Failed to open text file:" + file + ". Exception: " + e.Message + " Inner Exception: " + e.InnerException);
		}
		finally
		{
			if (fileStream != null)
			{
				fileStream.Close();
			}
		}
		
		return ret;
    }
    
	public T DeserializeObjectNotBinary<T>(TextAsset file) where T : class
    {
		
		MemoryStream stream = new MemoryStream();
 		T ret = null;
		try
		{
			// Construct an instance of the XmlSerializer with the type
			// of object that is being deserialized.
			XmlSerializer mySerializer = new XmlSerializer(typeof(T));
			
			mySerializer.UnknownNode += new XmlNodeEventHandler(serializer_UnknownNode);
		    mySerializer.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
			
			stream.Write(file.bytes, 0, file.bytes.Length);
			stream.Seek(0, SeekOrigin.Begin);
			// Call the Deserialize method and cast to the object type.
		 	ret = (T)mySerializer.Deserialize(stream);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError("Failed to open text. Exception: " + e.Message + " Inner Exception: " + e.InnerException);
		}
		finally
		{
			if (stream != null)
			{
				stream.Close();
			}
		}
		
		return ret;
    }
	
	private void serializer_UnknownNode(object sender, XmlNodeEventArgs e)
    {
		UnityEngine.Debug.Log("Unknown Node:" + e.Name + "\t" + e.Text);
    }

    private void serializer_UnknownAttribute(object sender, XmlAttributeEventArgs e)
    {
        System.Xml.XmlAttribute attr = e.Attr;
       	UnityEngine.Debug.Log("Unknown attribute " +
            attr.Name + "='" + attr.Value + "'");
    }
}
