/*
 * Static helpers that store typed values as child elements of an XmlElement and read them back.
 * Each reader finds a child by local name with FindParameter and returns a default when the child
 * is missing or has no content. Each writer calls the creating, clearing overload of FindParameter
 * so the child is reused and emptied before new text is appended. WriteObject and ReadObject tag
 * an element with a "type" attribute and recurse through lists and dictionaries, whose items are
 * written as "entry" children. Composite values such as points, rects and colours are built from
 * their own named sub-elements.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System;
using Melnoro.Gameplay;
using Object = UnityEngine.Object;
using System.Linq;
using System.Reflection;

/// <summary>XML document wrapper with various convenience methods to read/write parameters from/to an xml element.</summary>
namespace Melnoro.Utilities
{   
    public abstract class PosXml
    {
        protected PosXml() { }
        
        /// <summary>Loads an xml document asset and returns an XmlDocument.</summary>
        public static XmlDocument LoadXmlDocument(string assetName)
        {
            // Resources.Load returns null for a missing asset, and the as-cast gives null for an
            // asset that is not a TextAsset; both lead to the null return below.
            TextAsset textAsset = Resources.Load(assetName, typeof(TextAsset)) as TextAsset;

            if (textAsset != null) {
                MemoryStream stream = new MemoryStream(textAsset.bytes);
                XmlDocument doc = new XmlDocument();

                doc.Load(stream);
                stream.Close();

                return doc;
            }

            return null;
        }

        /// <summary>Find a sub-element in the current element with the given name.</summary>
        public static XmlElement FindParameter(XmlElement elem, string paramName)
        {
            // A null element gives null, so nested lookups such as FindParameter(FindParameter(e,
            // "a"), "b") pass a missing parent through without throwing.
            if (elem == null)
                return null;
            // A null name means the element itself; ReadList and WriteList rely on this to read
            // and write an entry element in place.
            if (paramName == null)
                return elem;

            // Only element children are compared, by local name, so a namespace prefix is ignored
            // and the first match wins when names repeat.
            foreach (XmlNode node in elem.ChildNodes)
                if (node.NodeType == XmlNodeType.Element) {
                    XmlElement e = (XmlElement)node;

                    if (e.LocalName.Equals(paramName))
                        return e;
                }

            return null;
        }

        /// <summary>Find a sub-element in the current element with the given name.</summary>
        public static XmlElement FindParameter(XmlElement elem, string paramName, bool create, bool clear)
        {
            XmlElement e = null;

            // With a null name the element itself is returned, and cleared if asked, just as when
            // a named child is found.
            if (paramName == null) {
                if (clear)
                    elem.RemoveAll();
                return elem;
            }

            foreach (XmlNode node in elem.ChildNodes)
                if (node.NodeType == XmlNodeType.Element) {
                    e = (XmlElement)node;

                    if (e.LocalName.Equals(paramName)) {
                        // XmlElement.RemoveAll drops attributes as well as children, so callers
                        // set attributes only after this call.
                        if (clear)
                            e.RemoveAll();
                        return e;
                    }
                }

            // Without create, a missing child gives null, and callers that pass create as false
            // must check for it.
            if (create) {
                e = elem.OwnerDocument.CreateElement(paramName);
                elem.AppendChild(e);
                return e;
            }
            return null;
        }

        /// <summary>Read a string (text) parameter.</summary>
        public static string ReadParameter(XmlElement elem, string paramName)
        {
            return ReadParameter(elem, paramName, null);
        }

        /// <summary>Read a string (text) parameter.</summary>
        public static string ReadParameter(XmlElement elem, string paramName, string defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;
            // InnerText joins every descendant text and CDATA node, so values written as CDATA by
            // WriteParameter read back unchanged; an element with no children gives the default.
            if (e.HasChildNodes)
                return e.InnerText;

            return defaultValue;
        }

        // Checks if the value should be enclosed within a CData section
        public static bool mustCData(string newValue)
        {
            // Carriage return, line feed and tab are kept verbatim by wrapping the value in CDATA.
            if (newValue.Contains("\r") ||
                newValue.Contains("\n") ||
                newValue.Contains("\t"))
                return true;

            // Check if there are whitespace before or after
            int wsPos = newValue.IndexOf(' ');
            int newValueLength = newValue.Length;

            // Each space is checked: a leading or trailing space, or one that follows another
            // whitespace or control character, needs CDATA. For "a b" the space at index 1 follows
            // "a", the next search from index 2 finds none, and the result is false; "a  b"
            // returns true at index 2.
            while (wsPos != -1)
            {
                if (wsPos == 0 || wsPos + 1 == newValueLength)
                    return true;
                else
                {
                    char prevChar = newValue[wsPos -1];
                    if (char.IsWhiteSpace(prevChar) || char.IsControl(prevChar))
                        return true;
                }

                wsPos = newValue.IndexOf(' ', wsPos + 1);
            }
        
            
            return false;
        }
            
        /// <summary>Write a string (text) parameter.</summary>
        public static XmlElement WriteParameter(XmlElement e, string newValue)
        {
            if (newValue != null) 
            {
                if (mustCData(newValue)) 
                {
                    e.AppendChild(e.OwnerDocument.CreateCDataSection(newValue));
                }
                else 
                {
                    e.AppendChild(e.OwnerDocument.CreateTextNode(newValue));
                }
            }

            return e;
        }

        /// <summary>Write a string (text) parameter.</summary>
        public static XmlElement WriteParameter(XmlElement elem, string paramName, string newValue)
        {
            // The child is created only for a non-null value and is always cleared, so the new
            // text replaces rather than adds to the old.
            XmlElement e = FindParameter(elem, paramName, (newValue != null), true);

            if (newValue != null) {
                WriteParameter(e, newValue);
            } else if (e != null) {
                // A null value removes the child, and the detached element is still returned, or
                // null if there was none.
                elem.RemoveChild(e);
            }

            return e;
        }

        /// <summary>Read a uuid parameter.</summary>
        public static Guid ReadUuid(XmlElement elem, string paramName)
        {
            return ReadUuid(elem, paramName, false);
        }

        /// <summary>Read a uuid parameter</summary>
        public static Guid ReadUuid(XmlElement elem, string paramName, bool create)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null) {
                // A missing or empty element gives new Guid() unless create is set, in which case
                // a fresh random Guid is returned.
                return create ? Guid.NewGuid() : new Guid();
            }
            if (e.HasChildNodes) {
                // The Guid constructor throws FormatException when the text is not a valid Guid.
                return new Guid(e.InnerText);
            }
            return create ? Guid.NewGuid() : new Guid();
        }

        /// <summary>Write a uuid parameter.</summary>
        public static XmlElement WriteUuid(XmlElement elem, string paramName, Guid guid)
        {
            XmlElement e = FindParameter(elem, paramName, true, true);

            e.AppendChild(e.OwnerDocument.CreateTextNode(guid.ToString()));

            return e;
        }

        /// <summary>Read a double float parameter.</summary>
        public static double ReadDouble(XmlElement elem, string paramName)
        {
            return ReadDouble(elem, paramName, 0.0);
        }

        /// <summary>Read a double float parameter.</summary>
        public static double ReadDouble(XmlElement elem, string paramName, double defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;
            if (e.HasChildNodes)
                return Double.Parse(e.InnerText, CultureInfo.InvariantCulture);

            return defaultValue;
        }

        /// <summary>Read a float parameter.</summary>
        public static float ReadFloat(XmlElement elem, string paramName)
        {
            return ReadFloat(elem, paramName, 0.0f);
        }

        /// <summary>Read a float parameter.</summary>
        public static float ReadFloat(XmlElement elem, string paramName, float defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;
            if (e.HasChildNodes)
                return float.Parse(e.InnerText, CultureInfo.InvariantCulture);

            return defaultValue;
        }

        /// <summary>Write a float parameter.</summary>
        public static XmlElement WriteFloat(XmlElement elem, string paramName, float v)
        {
            XmlElement e = FindParameter(elem, paramName, true, true);

            // Written in the invariant culture, so the file reads back the same on any machine.
            e.AppendChild(e.OwnerDocument.CreateTextNode(v.ToString(CultureInfo.InvariantCulture)));

            return e;
        }

        /// <summary>Read an integer parameter.</summary>
        public static int ReadInt(XmlElement elem, string paramName)
        {
            return ReadInt(elem, paramName, 0);
        }

        /// <summary>Read an integer parameter.</summary>
        public static int ReadInt(XmlElement elem, string paramName, int defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;
            if (e.HasChildNodes)
                return int.Parse(e.InnerText);

            return defaultValue;
        }

        /// <summary>Write an integer parameter.</summary>
        public static XmlElement WriteInt(XmlElement elem, string paramName, int v)
        {
            XmlElement e = FindParameter(elem, paramName, true, true);

            e.AppendChild(e.OwnerDocument.CreateTextNode(v.ToString()));

            return e;
        }

        /// <summary>Read a byte parameter.</summary>
        public static byte ReadByte(XmlElement elem, string paramName)
        {
            return ReadByte(elem, paramName, 0);
        }

        /// <summary>Read an byte parameter.</summary>
        public static byte ReadByte(XmlElement elem, string paramName, byte defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;
            if (e.HasChildNodes)
                return byte.Parse(e.InnerText);

            return defaultValue;
        }

        /// <summary>Write a byte parameter.</summary>
        public static XmlElement WriteByte(XmlElement elem, string paramName, byte v)
        {
            XmlElement e = FindParameter(elem, paramName, true, true);

            e.AppendChild(e.OwnerDocument.CreateTextNode(v.ToString()));
            
            return e;
        }

        /// <summary>Read a boolean parameter.</summary>
        public static bool ReadBool(XmlElement elem, string paramName)
        {
            return ReadBool(elem, paramName, false);
        }

        /// <summary>Read a boolean parameter.</summary>
        public static bool ReadBool(XmlElement elem, string paramName, bool defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);
            
            if (e == null)
                return defaultValue;
            if (e.HasChildNodes)
                return bool.Parse(e.InnerText);

            return defaultValue;
        }

        /// <summary>Write a boolean parameter.</summary>
        public static XmlElement WriteBool(XmlElement elem, string paramName, bool v)
        {
            XmlElement e = FindParameter(elem, paramName, true, true);

            e.AppendChild(e.OwnerDocument.CreateTextNode(v.ToString()));

            return e;
        }

        /// <summary>Read a 2d vector parameter with x and y sub-parameters.</summary>
        public static Vector2 ReadPoint(XmlElement elem, string paramName)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return new Vector2();

            // Each coordinate falls back to 0 on its own, so a point with only an x child reads as
            // (x, 0).
            return new Vector2(ReadFloat(e, "x", 0.0f), ReadFloat(e, "y", 0.0f));
        }

        /// <summary>Write a 2d vector parameter with x and y sub-parameters.</summary>
        public static XmlElement WritePoint(XmlElement elem, string paramName, Vector2 v)
        {
            XmlElement e = FindParameter(elem, paramName, true, true);

            // Each coordinate is stored as its own child, which ReadPoint reads back by the same
            // names.
            WriteFloat(e, "x", v.x);
            WriteFloat(e, "y", v.y);

            return e;
        }

        /// <summary>Read a declared object parameter.</summary>
        public static object ReadObject(XmlElement elem, string paramName, object d)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return d;

            // A missing type attribute gives an empty string, which reaches the type resolution
            // below.
            string type = e.GetAttribute("type");

            // An explicit "null" tag returns null even when a default was passed.
            if (type == "null")
                return null;
            // Collections are filled in place in d; a null d, as for the entries of a list, gets a
            // new List<object> or Dictionary<object, object>.
            if (type == "IList") {
                if (d == null)
                    d = new List<object>();
                ReadList(e, (IList)d);
                return d;
            }
            if (type == "IDictionary") {
                if (d == null)
                    d = new Dictionary<object, object>();
                ReadDictionary(e, (IDictionary)d);
                return d;
            }

            // The primitive cases call the readers with the original parent and name, which lead
            // back to this same element, including when paramName is null and e is elem itself.
            Type t = PosTypes.Resolve(type);
            if (t == typeof(string)) {
                return ReadParameter(elem, paramName);
            }
            if (t == typeof(int)) {
                return ReadInt(elem, paramName);
            }
            if (t == typeof(byte)) {
                return ReadByte(elem, paramName);
            }
            if (t == typeof(float)) {
                return ReadFloat(elem, paramName);
            }
            if (t == typeof(bool)) {
                return ReadBool(elem, paramName);
            }
            if (t == typeof(InventoryItem)) {
                // Inventory items are rebuilt from three attributes, matching what WriteObject
                // stores for them.
                return new InventoryItem(e.GetAttribute("name"), e.GetAttribute("status"), e.GetAttribute("index"));
            }
            if (typeof(IXmlSerializable).IsAssignableFrom(t)) {
                // Activator.CreateInstance needs a parameterless constructor on the resolved type.
                IXmlSerializable o = (IXmlSerializable)Activator.CreateInstance(t);
                o.Deserialize(e);
                return o;
            }

            // Any other type tag throws, so every type WriteObject can emit needs a matching
            // branch here.
            throw new NotSupportedException("Cannot deserialize " + type);
        }

        /// <summary>Read a dictionary (and sub-elements).</summary>
        protected static void ReadDictionary(XmlElement e, IDictionary d)
        {
            Type type = d.GetType();
            bool nestDictionary = false;
            bool itemList = false;

            // Check for generics
            if (type.IsGenericType)
            {
            
                // The second generic argument is the value type; for example Dictionary<string,
                // IDictionary<string, object>> sets nestDictionary.
                Type genericType = type.GetGenericArguments()[1];
                

                    if (genericType == typeof(IDictionary<string, object>))
                    {
                        nestDictionary = true;
                    }
                    if (genericType == typeof(IList<InventoryItem>))
                    {
                        itemList = true;
                    }
                    
            }

            // The dictionary is emptied first, so its previous contents never survive a read.
            d.Clear();

            for (XmlNode n = e.FirstChild; n != null; n = n.NextSibling) {
                if (n is XmlElement) {
                    XmlElement c = (XmlElement)n;
                    object key = null;
                    object value = null;
                    // Create the specific object if we know about it
                    if (nestDictionary)
                    {
                        // These seeds reach ReadObject as the default, so an "IDictionary" or
                        // "IList" value is filled into a typed collection instead of a new untyped
                        // one.
                        value = new Dictionary<string, object>();
                    }
                    if (itemList)
                    {
                        value = new List<InventoryItem>();
                    }
                    
                    // A missing key or value element returns the passed default, null or the
                    // seeded collection.
                    key = ReadObject(c, "key", key);
                    value = ReadObject(c, "value", value);

                    // Add is used, not the indexer, so a repeated key in a Dictionary throws
                    // ArgumentException.
                    d.Add(key, value);
                }
            }
        }

        /// <summary>Write a dictionary (and sub-elements).</summary>
        protected static void WriteDictionary(XmlElement e, IDictionary d)
        {
            foreach (object k in d.Keys) {
                // Each pair becomes an "entry" element with "key" and "value" children, the layout
                // ReadDictionary reads back.
                XmlElement ee = e.OwnerDocument.CreateElement("entry");

                WriteObject(ee, "key", k);
                WriteObject(ee, "value", d[k]);

                e.AppendChild(ee);
            }
        }

        /// <summary>Read a list (and sub-elements).</summary>
        protected static void ReadList(XmlElement e, IList l)
        {
            XmlNode n = e.FirstChild;

            // The list is emptied first, so reading replaces its contents.
            l.Clear();

            for (; n != null; n = n.NextSibling)
                if (n is XmlElement) {
                    // A null name makes ReadObject read the entry element itself.
                    object o = ReadObject((XmlElement)n, null, null);

                    // Entries tagged "null" are dropped, so a list written with null items reads
                    // back shorter.
                    if (o != null)
                        l.Add(o);
                }
        }

        /// <summary>Write a nested List (and sub-elements).</summary>
        protected static void WriteList(XmlElement e, IList l)
        {
            foreach (object o in l) {
                XmlElement n = e.OwnerDocument.CreateElement("entry");

                // A null name writes the item onto the entry element itself, matching ReadList.
                WriteObject(n, null, o);
                e.AppendChild(n);
            }
        }

        /// <summary>Write an arbitrary object subtype.</summary>
        public static XmlElement WriteObject(XmlElement elem, string paramName, object o)
        {
            XmlElement e = null;

            if (o == null) {
                // A null value still creates the element, tagged "null", so ReadObject returns
                // null instead of the caller's default.
                e = FindParameter(elem, paramName, true, true);
                e.SetAttribute("type", "null");
            } else if (o is string) {
                e = WriteParameter(elem, paramName, (string)o);
                // The type attribute is set after the write because the clearing FindParameter
                // call inside the writer removes attributes.
                e.SetAttribute("type", o.GetType().FullName);
            } else if (o is int) {
                e = WriteInt(elem, paramName, (int)o);
                e.SetAttribute("type", o.GetType().FullName);
            } else if (o is byte) {
                e = WriteByte(elem, paramName, (byte)o);
                e.SetAttribute("type", o.GetType().FullName);
            } else if (o is float) {
                e = WriteFloat(elem, paramName, (float)o);
                e.SetAttribute("type", o.GetType().FullName);
            } else if (o is bool) {
                e = WriteBool(elem, paramName, (bool)o);
                e.SetAttribute("type", o.GetType().FullName);
            } else if (o is InventoryItem) {
                InventoryItem item = (InventoryItem)o;             
                e = FindParameter(elem, paramName, true, true);
                e.SetAttribute("type", o.GetType().FullName);
                e.SetAttribute("name", item.Name);
                e.SetAttribute("status", item.Status.ToString());
                e.SetAttribute("index", item.Index.ToString());
            } else if (o is IDictionary) {
                e = FindParameter(elem, paramName, true, true);
                e.SetAttribute("type", "IDictionary");
                WriteDictionary(e, (IDictionary)o);
            } else if (o is IList) {
                e = FindParameter(elem, paramName, true, true);
                e.SetAttribute("type", "IList");
                WriteList(e, (IList)o);
            } else if (o is IXmlSerializable) {
                IXmlSerializable serializable = (IXmlSerializable)o;
                e = FindParameter(elem, paramName, true, true);
                e.SetAttribute("type", o.GetType().FullName);
                serializable.Serialize(e);
                
            }
            else { throw new NotSupportedException("Cannot serialize " + o.GetType().FullName);
        }

        return e;
        }

        /// <summary>Read a 2d vector parameter with x and y sub-parameters.</summary>
        public static Vector2 ReadPoint(XmlElement elem, string paramName, Vector2 defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;

            // Unlike the two-argument overload, each missing coordinate falls back to the matching
            // part of the default.
            return new Vector2(ReadFloat(e, "x", defaultValue.x), ReadFloat(e, "y", defaultValue.y));
        }

        /// <summary>Read a 2d vector parameter with width and height sub-parameters.</summary>
        public static Vector2 ReadSize(XmlElement elem, string paramName, Vector2 defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;

            // Sizes use width and height children, not x and y, though both are returned as a
            // Vector2.
            return new Vector2(ReadFloat(e, "width", defaultValue.x), ReadFloat(e, "height", defaultValue.y));
        }

        /// <summary>Read a 2d vector (size) parameter with width and height sub-parameters.</summary>
        public static Vector2 ReadSize(XmlElement elem, string paramName)
        {
            return ReadSize(elem, paramName, new Vector2(0.0f, 0.0f));
        }

        /// <summary>Read a rectangle parameter with x, y, width and height sub-parameters.</summary>
        public static Rect ReadRect(XmlElement elem, string paramName)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return new Rect();

            // A missing element gives an all-zero Rect, and each missing component inside it gives
            // zero.
            return new Rect(
                ReadFloat(e, "x", 0.0f), 
                ReadFloat(e, "y", 0.0f), 
                ReadFloat(e, "width", 0.0f), 
                ReadFloat(e, "height", 0.0f));
        }

        /// <summary>Read a rectangle parameter with x, y, width and height sub-parameters.</summary>
        public static Rect ReadRect(XmlElement elem, string paramName, Rect defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;

            return new Rect(
                ReadFloat(e, "x", defaultValue.x), 
                ReadFloat(e, "y", defaultValue.y), 
                ReadFloat(e, "width", defaultValue.width), 
                ReadFloat(e, "height", defaultValue.height));
        }

        /// <summary>Read a color parameter with r, g, b and a sub-parameters.</summary>
        public static Color ReadColor(XmlElement elem, string paramName, Color defaultValue)
        {
            XmlElement e = FindParameter(elem, paramName);

            if (e == null)
                return defaultValue;

            // Each channel falls back separately; with a white default and only an r child of 0.5,
            // the result is (0.5, 1, 1, 1).
            return new Color(
                ReadFloat(e, "r", defaultValue.r), 
                ReadFloat(e, "g", defaultValue.g), 
                ReadFloat(e, "b", defaultValue.b), 
                ReadFloat(e, "a", defaultValue.a));
        }

        /// <summary>
        /// Updates one GUIStyleState in place; a null element, as for a missing state, leaves it
        /// untouched.
        /// </summary>
        public static void ReadStyle(GUIStyleState state, XmlElement elem, string path)
        {
            if (elem == null)
                return;

            string background = ReadParameter(elem, "background");

            // ReadParameter gives null both for a missing background and for one without child
            // nodes, so either keeps the current texture; an empty string clears it, and any other
            // name is loaded from path plus name.
            if (background != null) {
                if (background.Length == 0)
                    state.background = null;
                else
                    state.background = Resources.Load(path + background) as Texture2D;
            }

            // The current text colour is the default, so a missing textColor or channel leaves it
            // as it was.
            state.textColor = ReadColor(elem, "textColor", state.textColor);
        }

        /// <summary>Read a style parameter which contains normal, hover, focused, and active sub-parameters.</summary>
        public static GUIStyle ReadStyle(XmlElement elem, string paramName, string path, GUIStyle baseStyle)
        {
            XmlElement e = FindParameter(elem, paramName);

            // A missing element returns baseStyle itself, not a copy, so changes made to the
            // result by the caller also change baseStyle.
            if (e == null)
                return baseStyle;

            // The copy keeps everything in baseStyle, and only the states present in the XML are
            // overridden.
            GUIStyle style = new GUIStyle(baseStyle);

            ReadStyle(style.normal, FindParameter(e, "normal"), path);
            ReadStyle(style.hover, FindParameter(e, "hover"), path);
            ReadStyle(style.active, FindParameter(e, "active"), path);
            ReadStyle(style.focused, FindParameter(e, "focused"), path);

            return style;
        }

        /// <summary>Read an enumeration type parameter.</summary>
        public static T ReadEnum<T>(XmlElement elem, string paramName, T defaultValue)
        {

            String value = ReadParameter(elem, paramName);

            if (value == null)
                return defaultValue;
            
            // Enum.Parse is case-sensitive here, accepts a name or a number, and throws
            // ArgumentException for an unknown name.
            return (T) Enum.Parse(typeof(T), value);
        }
        
        public static XmlElement WriteEnum<T>(XmlElement elem, string paramName, T v)
        {
            XmlElement e = FindParameter(elem, paramName, true, true);

            // An enum's ToString gives its name, which ReadEnum parses back.
            e.AppendChild(e.OwnerDocument.CreateTextNode(v.ToString()));

            return e;
        }

        public static StringDictionary ReadTranslationDictionary(XmlElement elem)
        {
            // StringDictionary stores keys in lower case, so keys that differ only in case
            // overwrite each other, and a later duplicate replaces an earlier value.
            StringDictionary translations = new StringDictionary();
            foreach(XmlNode childNode in elem.ChildNodes)
            {
                if (childNode is XmlElement)
                {
                    XmlElement translationElem = (XmlElement)childNode;
                    string key = PosXml.ReadParameter(translationElem, "Key");
                    // A missing or empty Value element becomes string.Empty, while a missing Key
                    // logs an error and the pair is skipped.
                    string value = PosXml.ReadParameter(translationElem, "Value", string.Empty);
                    if (key != null)
                        translations[key] = value;
                    else
                        Debug.LogError("Null key found. Value is: " + value);
                }
            }
            
            return translations;
        }
    }
}
