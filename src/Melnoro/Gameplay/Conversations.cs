/*
 * Holds a list of conversations, each a list of spoken lines, and reads and writes them as XML.
 * Loading from a TextAsset, a file or an element goes down through Conversation.Load and
 * ConversationLine.Load and appends to whatever the list already holds. The list is re-sorted by
 * name after every load, add and remove, while saving writes conversations in order of their Uuid
 * text. Add(string) gets a unique name from GenerateNewName before inserting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Melnoro.Utilities;

using UnityEngine;

namespace Melnoro.Gameplay
{
	public class Conversations : IEnumerable<Conversation>
	{
		protected List<Conversation> conv = new List<Conversation> ();

		public Conversations () {}
		public Conversations (TextAsset asset)
		{
			XmlDocument xml = new XmlDocument ();
			xml.Load (new MemoryStream (asset.bytes));
			Load (xml.DocumentElement);
		}

		IEnumerator IEnumerable.GetEnumerator () { return conv.GetEnumerator (); }
		public IEnumerator<Conversation> GetEnumerator () { return conv.GetEnumerator (); }
		
		public void Load (string path) {
			XmlDocument xml = new XmlDocument ();
			using (FileStream file = new FileStream (path, FileMode.Open))
				xml.Load (file);
			Load (xml.DocumentElement);
		}
		public XmlDocument Save () {
			XmlDocument xml = new XmlDocument ();
			xml.AppendChild (xml.CreateProcessingInstruction ("xml", "version=\"1.0\" encoding=\"UTF-8\""));
			xml.AppendChild (xml.CreateElement ("conversations"));
			Save (xml.DocumentElement);
			return xml;
		}
		public void Save (string path) {
			using (FileStream file = new FileStream (path, FileMode.Create)) {
				XmlDocument xml = Save ();
				xml.Save (file);
			}
		}


		/// <summary>
		/// Each child element becomes a conversation whatever its tag; text and comment nodes are
		/// skipped.
		/// </summary>
		public void Load (XmlElement e) {
			foreach (XmlNode n in e.ChildNodes) {
				if (n is XmlElement) {
					Conversation c = new Conversation ();
					c.Load ((XmlElement)n);
					conv.Add (c);
				}
			}
			SortByName ();
		}
		public void Save (XmlElement e) {
			List<Conversation> c = new List<Conversation> (conv);
			// Sorting a copy by Uuid string gives a fixed output order and leaves the live name
			// order untouched.
			c.Sort (delegate (Conversation x, Conversation y) { return (x.Uuid.ToString ().CompareTo (y.Uuid.ToString ())); });
			foreach (Conversation conv in c) {
				XmlElement cx = e.OwnerDocument.CreateElement ("conversation");
				conv.Save (cx);
				e.AppendChild (cx);
			}
		}

		public Conversation Find (string name) {
			foreach (Conversation c in conv) {
				if (c.Name == name)
					return c;
			}
			return null;
		}
		
		/// <summary>
		/// Appends a rising number until no conversation has the name, rescanning from the start
		/// after each hit. With "New Conversation" and "New Conversation 1" taken, it tries both
		/// and returns "New Conversation 2".
		/// </summary>
		public string GenerateNewName (string template = null) {
			if (template == null)
				template = "New Conversation";
			
			string s = template;
			int index = 0;
			bool found;
			do {
				found = false;
				foreach (Conversation cx in conv) {
					if (cx.Name == s) {
						s = string.Format ("{0} {1}", template, ++index);
						found = true;
						break;
					}
				}
			} while (found);
			return s;
		}
		
		public Conversation Add (string name = null) {
			name = GenerateNewName (name);
			Conversation c = new Conversation ();
			c.Name = name;
			conv.Add (c);
			SortByName ();
			return c;
		}
		
		public void Add (Conversation c) {
			conv.Add (c);
			SortByName ();
		}
		public void Remove (Conversation c) {
			conv.Remove (c);
			SortByName ();
		}
		
		/// <summary>
		/// Uses string.CompareTo, so every conversation needs a non-null Name when sorting,
		/// including ones passed to Add(Conversation).
		/// </summary>
		public void SortByName () {
			conv.Sort (delegate (Conversation x, Conversation y) { return x.Name.CompareTo (y.Name); });
		}
	}

	public class Conversation
	{
		public Conversation () { Lines = new List<ConversationLine> (); Uuid = Guid.NewGuid (); }

		public string Name { get; set; }
		public Guid Uuid { get; set; }
		public IList<ConversationLine> Lines { get; protected set; }

		public void Load (XmlElement e) {
			// new Guid throws if the uuid attribute is missing or malformed, so every conversation
			// element must carry one.
			Uuid = new Guid (e.GetAttribute ("uuid"));
			Name = PosXml.ReadParameter (e, "name");
			foreach (XmlNode n in e.ChildNodes) {
				XmlElement x = n as XmlElement;
				// Only child elements named line become lines; all others are ignored.
				if (x != null && x.LocalName == "line") {
					Lines.Add (new ConversationLine (x));
				}
			}
		}

		public ConversationLine AddLine () {
			ConversationLine c = new ConversationLine ();
			Lines.Add (c);
			return c;
		}

		public void Save (XmlElement e) {
			// A conversation holding an empty Guid gets a fresh one when saved.
			if (Uuid == Guid.Empty)
				Uuid = Guid.NewGuid ();
			e.SetAttribute ("uuid", Uuid.ToString ());
			PosXml.WriteParameter (e, "name", Name);
			foreach (ConversationLine line in Lines) {
				XmlElement x = e.OwnerDocument.CreateElement ("line");
				line.Save (x);
				e.AppendChild (x);
			}
		}
	}

	public class ConversationLine
	{
		public Guid Uuid;
		public string LineID;

		public string Character;
		public string Emotion;
		public float LipsyncWeight;

		public string Text;

		public ConversationLine () { Uuid = Guid.NewGuid (); LineID = string.Empty; Character = string.Empty; Emotion = string.Empty; LipsyncWeight = 1.0f; Text = string.Empty; }
		public ConversationLine (XmlElement e) { Load (e); }

		public void Load (XmlElement e) {
			// Lines, like conversations, need a valid uuid attribute; the other fields fall back
			// to empty text and a weight of 1.
			Uuid = new Guid (e.GetAttribute ("uuid"));
			LineID = PosXml.ReadParameter (e, "lineID", string.Empty);
			
			Character = PosXml.ReadParameter (e, "character", string.Empty);
			Emotion = PosXml.ReadParameter (e, "emotion", string.Empty);
			LipsyncWeight = PosXml.ReadFloat (e, "lipsyncweight", 1.0f);
		
			Text = PosXml.ReadParameter (e, "text", string.Empty);
		}

		public void Save (XmlElement e) {
			e.SetAttribute ("uuid", Uuid.ToString ());

			// Each optional text field is trimmed in place, so saving changes the object, and is
			// written only if something remains. LipsyncWeight is always written, and Text is
			// written untrimmed.
			if (LineID != null)
			{
				LineID = LineID.Trim ();
				if (LineID.Length > 0) PosXml.WriteParameter (e, "lineID", LineID);
			}

			if (Character != null) {
				Character = Character.Trim ();
				if (Character.Length > 0) PosXml.WriteParameter (e, "character", Character);
			}

			if (Emotion != null) {
				Emotion = Emotion.Trim ();
				if (Emotion.Length > 0) PosXml.WriteParameter (e, "emotion", Emotion);
			}

			PosXml.WriteFloat (e, "lipsyncweight", LipsyncWeight);

			if (Text != null && Text.Length > 0)
				PosXml.WriteParameter (e, "text", Text);
		}
	}
}
