using UnityEngine;
using System;
using System.IO;

/// <summary>
/// File read/write operation
/// </summary>
public class FileIO : MonoBehaviour {
	
	public FileIO ()
	{
	}

	/// <summary>
	/// Writes the string as a single line into the given file, replacing any previous content.
	/// </summary>
	public void writeStringToFile(string str, string filename) {
		// Get the file path
		string filepath = pathForDocumentsFile(filename);
		// Create (or overwrite) the file for writing
		FileStream fileStream = new FileStream(filepath, FileMode.Create, FileAccess.Write);
		
		// Write the data into the stream
		StreamWriter streamWriter = new StreamWriter(fileStream);
		streamWriter.WriteLine(str);
		streamWriter.Close();
		fileStream.Close();
	}

	/// <summary>
	/// Reads the first line of the given file, or returns null if the file does not exist.
	/// </summary>
	public string readStringFromFile(string filename) {
		// Get the file path
		string filepath = pathForDocumentsFile(filename);
		
		// If the file path exists.
		if (File.Exists(filepath)) {
			// Read the file from the given location on the device/harddrive
			FileStream fileStream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
			
			// Read the data from the file with a StreamReader and save it into a string.
			StreamReader sr = new StreamReader(fileStream);
			string text_ = null;
			text_ = sr.ReadLine();
			sr.Close();
			fileStream.Close();
			return text_;
		}
		// Return null if file is not found.
		else {
			return null;
		}
	}

	public string pathForDocumentsFile(string filename) {
		// if iPhone
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(Path.Combine(path, "Documents"), filename);
		}
		
		// if Android
		if (Application.platform == RuntimePlatform.Android) {
			string path = Application.persistentDataPath;
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(path, filename);
		}

		// if platform desktop
		string desktopPath = Application.dataPath;
		desktopPath = desktopPath.Substring(0, desktopPath.LastIndexOf('/'));
		return Path.Combine(desktopPath, filename);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
