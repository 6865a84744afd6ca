/*
 * Saves the Manager's SaveData as a binary file in the persistent data folder and loads it back.
 * Load replaces Manager.data with the file contents, or with a fresh SaveData when the file is
 * absent or reading fails. The binder limits what deserialization may create to SaveData, Item and
 * Item arrays, and resolves each from the running assembly.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using System.Runtime.Serialization;

public sealed class VersionDeserializationBinder : SerializationBinder 
{ 
    private static readonly Type[] allowedTypes = { typeof(SaveData), typeof(Item), typeof(Item[]) };

    public override Type BindToType( string assemblyName, string typeName )
    { 
        if ( !string.IsNullOrEmpty( assemblyName ) && !string.IsNullOrEmpty( typeName ) ) 
        { 
            Type typeToDeserialize = null; 
            // The stored assembly name is replaced with the current one, so a type name saved by
            // another build still resolves here.
            assemblyName = Assembly.GetExecutingAssembly().FullName; 

            // The following line of code returns the type. 
            typeToDeserialize = Type.GetType( String.Format( "{0}, {1}",
                typeName, assemblyName ) ); 

            // A type outside the list, or one that fails to resolve to null, throws and aborts the
            // load.
            if ( Array.IndexOf( allowedTypes, typeToDeserialize ) < 0 )
                throw new SerializationException( "Unexpected type in save data: " + typeName );

            return typeToDeserialize; 
        } 
 
        // When either name is empty, returning null leaves the formatter to its default type
        // lookup.
        return null; 
    } 
}

public class SaveLoad
{
	public static string currentFilePath = Application.persistentDataPath + "/SaveGame";
	
	public static void Save() {
		Save(currentFilePath);
	}
	
	public static void Save(string filePath) {
		SaveData data = Singleton<Manager>.Instance.data;
    	
	    // FileMode.Create truncates an existing file, so each save overwrites the previous one.
	    Stream stream = File.Open(filePath, FileMode.Create);
    	BinaryFormatter bformatter = new BinaryFormatter();
    
    	bformatter.Binder = new VersionDeserializationBinder();
    	bformatter.Serialize(stream, data);
		
	    stream.Close();

	}
	
	public static void Load() {
		Load(currentFilePath);
	}
	
	public static void Load(string filePath) {
		SaveData data;
		
		Stream stream = null;
		try {
			if(File.Exists(filePath)) {
			    stream = File.Open(filePath, FileMode.Open);
	    		BinaryFormatter bformatter = new BinaryFormatter();
	    
	    		bformatter.Binder = new VersionDeserializationBinder();
	    		data = (SaveData)bformatter.Deserialize(stream);
			
			} else {
	    		data = new SaveData();
	    	}
		} catch (System.Exception e) {
			Debug.LogException(e);
			Debug.Log ("Created new saveData");
    		data = new SaveData();
		} finally {
			// Closes the stream on both the success and failure paths.
			if(stream != null)
				stream.Close();
		}
		
		Singleton<Manager>.Instance.data = data;
	}
}
