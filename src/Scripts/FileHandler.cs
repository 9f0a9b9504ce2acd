/*
 * Saves and loads objects in three formats behind one abstract interface: XML through
 * XmlSerializer, JSON through System.Text.Json with fields included, and binary through
 * BinaryFormatter. Each handler can read from a file path, a Unity TextAsset or a string. Failures
 * caught inside a method are logged and become false or default(T) rather than exceptions, but the
 * handlers differ in which exceptions they catch.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public abstract class FileHandler
{
    public abstract bool Serialize<T>(string filePathAndName, T data);
    public abstract T DeserializeFile<T>(string filePathAndName);
    public abstract T DeserializeFile<T>(TextAsset textAsset);
    public abstract T Deserialize<T>(string fileData);
}

public class FileHandler_xml : FileHandler
{
    public override bool Serialize<T>(string filePathAndName, T data)
    {
        bool wasSuccessful = true;
        XmlSerializer serializer = null;
        TextWriter textWriter = null;
        // Any exception is caught. The finally block closes the writer, releasing the file,
        // whether or not Serialize succeeded.
        try
        {
            serializer = new XmlSerializer(typeof(T));
            textWriter = new StreamWriter(filePathAndName);
            serializer.Serialize(textWriter, data);
        }
        catch (System.Exception e)
        {
            wasSuccessful = false;
            Debug.LogError(string.Format("Error when serializing. Error: {0}", e.Message));
        }
        finally
        {
            if (textWriter != null)
            {
                textWriter.Close();
            }
        }

        return wasSuccessful;
    }

    public override T DeserializeFile<T>(string filePathAndName)
    {
        string xmlFile = string.Empty;

        try
        {
            xmlFile = System.IO.File.ReadAllText(filePathAndName);
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Error when opening file {0}. Error: {1}", filePathAndName, e.Message));
            // A read failure returns default(T), which is null for reference types, without
            // attempting to parse.
            return default(T);
        }

        return Deserialize<T>(xmlFile);
    }

    public override T DeserializeFile<T>(TextAsset textAsset)
    {
        return Deserialize<T>(textAsset.text);
    }

    public override T Deserialize<T>(string fileData)
    {
        XmlSerializer serializer = null;
        StringReader stringReader = null;
        XmlTextReader textReader = null;
        T data = default(T);

        try
        {
            serializer = new XmlSerializer(typeof(T));
            stringReader = new StringReader(fileData);
            textReader = new XmlTextReader(stringReader);
            // With no resolver set, the reader does not fetch external resources such as DTDs that
            // the XML refers to.
            textReader.XmlResolver = null;
            // If parsing fails, data keeps default(T).
            data = (T)serializer.Deserialize(textReader);
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Error when deserializing. Error: {0}", e.Message));
        }
        finally
        {
            if (textReader != null)
            {
                textReader.Close();
            }

            if (stringReader != null)
            {
                stringReader.Close();
            }
        }

        return data;
    }
}

public class FileHandler_json : FileHandler
{    
    /// <summary>
    /// IncludeFields makes fields, not just properties, part of the JSON. Both directions share
    /// these options, so field-based classes round-trip.
    /// </summary>
    private static System.Text.Json.JsonSerializerOptions Options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };

    public override bool Serialize<T>(string filePathAndName, T data)
    {                
        try
        {
            System.IO.File.WriteAllText(filePathAndName, System.Text.Json.JsonSerializer.Serialize(data, Options));
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Error when serializing. Error: {0}", e.Message));
            return false;
        }
        return true;        
    }


    public override T DeserializeFile<T>(string filePathAndName)
    {    
        // File read errors propagate to the caller; only parse errors are caught, inside
        // Deserialize.
        return Deserialize<T>(System.IO.File.ReadAllText(filePathAndName));
    }

    public override T DeserializeFile<T>(TextAsset textAsset)
    {
        return Deserialize<T>(textAsset.text);
    }

    public override T Deserialize<T>(string fileData)
    {
        try
        {
            return System.Text.Json.JsonSerializer.Deserialize<T>(fileData, Options);
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("Error when deserializing. Error: {0}", e.Message));
        }
        return default(T);
    }
}

public class FileHandler_dat : FileHandler
{
    public override bool Serialize<T>(string filePathAndName, T data)
    {
        bool wasSuccessful = true;

        string directory = Path.GetDirectoryName(filePathAndName);
        // Creates any missing parent folders first; a bare file name has an empty directory part
        // and skips this step.
        if(!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        // FileMode.Create overwrites any existing file before writing begins.
        FileStream fileStream = new FileStream( filePathAndName, FileMode.Create );
        BinaryFormatter formatter = new BinaryFormatter();
        
        try
        {            
            // Only SerializationException is caught; other exceptions propagate after finally has
            // closed the stream.
            formatter.Serialize(fileStream, data);
        }
        catch (SerializationException e)
        {
            Debug.LogError("Failed to serialize. Reason: " + e.Message);
            wasSuccessful = false;
        }
        finally
        {
            fileStream.Close();
        }

        return wasSuccessful;
    }


    public override T DeserializeFile<T>(string filePathAndName)
    {
        T data = default(T);
        
        // FileMode.Open throws when the file doesn't exist, and since this runs before the try,
        // that case reaches the caller.
        FileStream fileStream = new FileStream( filePathAndName, FileMode.Open );
        try
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder is set before reading, so each type name in the stream is resolved
            // through it.
            formatter.Binder = new VersionDeserializationBinder();
            data = (T)formatter.Deserialize(fileStream);            
        }
        catch (SerializationException e)
        {
            Debug.LogError("Failed to deserialize. Reason: " + e.Message);
        }
        finally
        {
            fileStream.Close();
        }        

        return data;
    }

    public override T DeserializeFile<T>(TextAsset textAsset)
    {
        return DeserializeBytes<T>( textAsset.bytes );
    }

    public override T Deserialize<T>(string fileData)
    {
        // fileData must be base64 text of the binary stream; non-base64 input throws
        // FormatException, which is not caught here.
        byte[] bytes = System.Convert.FromBase64String(fileData);

        return DeserializeBytes<T>( bytes );
    }

    /// <summary>
    /// Shared by the TextAsset and base64 paths. It reads the whole byte array as one serialized
    /// object, and on SerializationException it logs and returns default(T).
    /// </summary>
    protected T DeserializeBytes<T>( byte[] bytes )
    {
        T data = default(T);

        MemoryStream stream = new MemoryStream(bytes);
        try
        {   
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();
            data = (T)formatter.Deserialize(stream);      
        }
        catch (SerializationException e)
        {
            data = default(T);
            Debug.LogError("Failed to deserialize. Reason: " + e.Message);
        }
        finally
        {
            stream.Close();
        }        

        return data;
    }

}
