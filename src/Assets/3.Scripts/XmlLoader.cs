/*
 * Generic helpers that turn objects into XML text with XmlSerializer and back. They read from a
 * file path or a Unity Resources asset and write to a file path. Every load goes through
 * DeserializeObject and every save through SerializeObject, both using UTF-8.
 */
using UnityEngine;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class XmlLoader : MonoBehaviour
{
    string _FileLocation;
    string _FileName;


    public static void LoadXMLFromDirectory<T>(ref T _pData, string _Path)
    {
        // A missing file is only logged, and _pData keeps whatever it held.
        if (!File.Exists(_Path))
        {
            print(_Path + " not found");
            return;
        }

        // Read the file back in
        StreamReader LoadFromFile = File.OpenText(_Path);

        string _DataString = LoadFromFile.ReadToEnd();
        LoadFromFile.Close();

        string data = _DataString;
        Debug.Log("File Read");

        _pData = (T)DeserializeObject<T>(data);
        Debug.Log("load save data");
    }

    public static void LoadXMLFromResource<T>(ref T _pData, string _Path)
    {
        // Resources.Load takes a path relative to a Resources folder, without the extension; the
        // asset is cast to TextAsset and its text deserialized.
        TextAsset _TextAsset = (TextAsset)Resources.Load(_Path);
        string _DataString = _TextAsset.text;

        string data = _DataString;
        Debug.Log("File Read");

        _pData = (T)DeserializeObject<T>(data);
        Debug.Log("load save data");
    }

    /// <summary>
    /// Overwrites the file at _Path; _pData is passed by ref but not modified.
    /// </summary>
    public static void SaveXMLFile<T>(ref T _pData, string _Path)
    {
        string Data = SerializeObject<T>(_pData);
        CreateXML(Data, _Path);
    }

    public static string ClassToXMLString<T>(ref T _pData)
    {
        return SerializeObject<T>(_pData);
    }

    public static void XMLStringToClass<T>(ref T _pData, string _Data)
    {
        _pData = (T)DeserializeObject<T>(_Data);
    }

    static string UTF8ByteArrayToString(byte[] characters)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        string constructedString = encoding.GetString(characters);
        return (constructedString);
    }

    static byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] byteArray = encoding.GetBytes(pXmlString);
        return byteArray;
    }

    static object DeserializeObject<T>(string pXmlizedString)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        // The string is encoded again as UTF-8 bytes so that XmlReader can read it from a stream.
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
        XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
        // With no resolver, external resources that the XML refers to are not fetched.
        xmlReaderSettings.XmlResolver = null;
        XmlReader xmlReader = XmlReader.Create(memoryStream, xmlReaderSettings);
        return xs.Deserialize(xmlReader);
    }

    static void CreateXML(string _data, string _FileName)
    {
        StreamWriter writer;
        FileInfo t = new FileInfo(_FileName);
        // An existing file is deleted and created again, so it ends up holding only the new text.
        if (!t.Exists)
        {
            writer = t.CreateText();
        }
        else
        {
            t.Delete();
            writer = t.CreateText();
        }
        writer.Write(_data);
        writer.Close();
        Debug.Log("File written.");
    }

    static string SerializeObject<T>(object pObject)
    {
        string XmlizedString = null;
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(typeof(T));
        // The writer encodes into the memory stream as UTF-8, and those bytes are decoded back
        // into a string after serialization.
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xs.Serialize(xmlTextWriter, pObject);
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
        XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
        return XmlizedString;
    }
}
