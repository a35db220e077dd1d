/*
 * Holds a sequence description as a plain struct and converts it to and from UTF-8 XML with
 * XmlSerializer. SerializeObject writes the whole instance to a memory stream, caches the
 * resulting string in a private field and returns it. CreateXML writes that cached string to disk,
 * so it must follow SerializeObject to save current data. DeserializeObject rebuilds an instance
 * from such a string and returns it as object, leaving the cast to the caller.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Schema;
using System.Linq;

using UnityEngine;

[ExecuteInEditMode]

public class SequenceData {
	
    public seqData data;

    /// <summary>
    /// Cached XML from the last SerializeObject call. Because it is private, XmlSerializer does not
    /// write it, and CreateXML saves whatever it holds.
    /// </summary>
    string _data;
	
    public SequenceData() 
	{
    }
	
    /// <summary>
    /// XmlSerializer writes only public fields such as these, with the sequence length and event
    /// times kept as strings.
    /// </summary>
    public struct seqData 
	{
        public string sequenceLength;
        public int numOfTracks;
        public List<string> trackNames;
        public List<string> eventTime;
        public List<string> eventDuration;
        public List<string> eventName;
        public List<int> eventTrack;
    }

    //Convert
    public static string UTF8ByteArrayToString(Byte[] characters) {

        UTF8Encoding encoding = new UTF8Encoding();
        String constructedString = encoding.GetString(characters);
        return (constructedString);
    }

    // Convert
    public static Byte[] StringToUTF8ByteArray(string pXmlString) {
        UTF8Encoding encoding = new UTF8Encoding();
        Byte[] byteArray = encoding.GetBytes(pXmlString);
        return byteArray;
    }

    /// <summary>
    /// Serializes an object.
    /// </summary>
    /// <returns>XML as string.</returns>
	
    public string SerializeObject() {
        string XmlizedString = null;
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(typeof(SequenceData));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        xs.Serialize(xmlTextWriter, this);
        // The writer's base stream is the same MemoryStream, so reading it back after Serialize
        // yields the bytes just written.
        memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
        XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());
        memoryStream.Close();
        xmlTextWriter.Close();
        _data = XmlizedString;
        return XmlizedString;
    }

    /// <summary>
    /// Deserializes an xml string.
    /// </summary>
    /// <param name="pXmlizedString">Xml string to deserialize.</param>
    /// <returns>Deserialized object.</returns>

    public static object DeserializeObject(string pXmlizedString) {

        XmlSerializer xs = new XmlSerializer(typeof(SequenceData));
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
		
        return xs.Deserialize(memoryStream);
    }

    /// <summary>
    /// Create XML file.
    /// </summary>
    /// <param name="fileName">Path to the created file.</param>

    public void CreateXML(string fileName)
	{
        StreamWriter writer;
        FileInfo t = new FileInfo(fileName);
		
        // An existing file is deleted and recreated, so saving overwrites it rather than
        // appending.
        if (!t.Exists) {
            writer = t.CreateText();
        }
		
        else {
            t.Delete();
            writer = t.CreateText();
        }
		
        writer.Write(_data);
        writer.Close();
		
        Debug.Log("SequenceData saved.");
    }
}
