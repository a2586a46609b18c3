/*
 * Stores serializable objects as one binary file per token under the persistent data path. Save
 * writes at once, while MarkForSave queues values that SaveMarked later writes together. Load
 * reads a file back, or returns the default when it is absent. Awake must run before the instance
 * methods because it creates the queue and formatter and sets the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class Saver : MonoBehaviour {

	static Saver instance;

	FileStream file;
	Dictionary<string,object> markedForSave;

	BinaryFormatter bf;






	public static Saver Instance {
		get {
			return instance;
		}
	}

    


	void Awake(){
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		instance = this;
		if (markedForSave == null){
			markedForSave = new Dictionary<string, object>();	
		}
		bf = new BinaryFormatter();
	}


	public void MarkForSave(string saverToken,object saveValues) {

		
		// A token marked twice keeps only its latest value, so SaveMarked writes that file once.
		if (markedForSave.ContainsKey (saverToken)) {
			markedForSave [saverToken] = saveValues;
		} else {
			markedForSave.Add (saverToken, saveValues);



		}
    }



	public void SaveMarked(){
	
		 foreach(string key in markedForSave.Keys){

			Save (key, markedForSave [key]);
		}
			
		// Clearing after the loop avoids changing the dictionary while it is being enumerated.
		markedForSave.Clear ();
	}




	public void Save(string saverToken, object saveValues) {


		file = File.Create(Application.persistentDataPath + "/" + saverToken);
		try {
			bf.Serialize(file, saveValues);
		} finally {
			file.Close ();
		}
	}

	public T Load<T>(string saverToken, T defaultValue = default(T)) {
		if(File.Exists(Application.persistentDataPath + "/" + saverToken)) {

			file = File.Open(Application.persistentDataPath + "/" + saverToken, FileMode.Open);
			T tempValue;
			try {
				tempValue = (T)bf.Deserialize(file);
			} finally {
				file.Close();
			}

			return tempValue;
		}
		return defaultValue;
	}


	[ContextMenu("Clear all files")]
	void ClearFiles () {


		ClearSaveFiles ();

	}



	/// <summary>
	/// Deletes every file in the persistent data folder, not only token files, and also all
	/// PlayerPrefs.
	/// </summary>
	public static void ClearSaveFiles(){
		foreach (string s in Directory.GetFiles(Application.persistentDataPath)) {
			File.Delete (s);
		}

		PlayerPrefs.DeleteAll ();

	}

	public static void ClearSaveFile (string saverToken){
		File.Delete (Application.persistentDataPath + "/" + saverToken);
	}

}
