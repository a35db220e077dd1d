/*
 * Saves and restores scene state as XML files in Application.persistentDataPath through a lazily
 * created static instance. Save captures the live scene into a SaveGameData, serializes it under a
 * saveGame root and writes name.sav. Loading reads a file into a fresh SaveGameData, sets
 * IsLoading and asks PosUI to load the saved scene; LoadData must then be called to push the
 * stored values onto that scene's objects and clear IsLoading. Scene objects are matched to saved
 * entries by name alone. Registered GameObjects receive SaveGameSaved, SaveGameLoaded and
 * SaveGameDeleted messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Melnoro.Utilities;
using UnityEngine;

namespace Melnoro {

	public class SaveGame {

		/// <summary>
		/// Keeps a transform's position and rotation as seven plain floats so PosXml can write each
		/// as its own named value; Position and Rotation rebuild the Unity structs on each read.
		/// </summary>
		[Serializable]
		public class CharacterData : IXmlSerializable {
			public float px;
			public float py;
			public float pz;
			
			public float rx;
			public float ry;
			public float rz;
			public float rw;
			
			
			public CharacterData() {}
			
			public CharacterData(Vector3 position, Quaternion rotation) {
				px = position.x;
				py = position.y;
				pz = position.z;
				
				rx = rotation.x;
				ry = rotation.y;
				rz = rotation.z;
				rw = rotation.w;
			}
			
			public Vector3 Position {
				get { return new Vector3(px, py, pz); }
			}
			
			public Quaternion Rotation {
				get { return new Quaternion(rx, ry, rz, rw); }
			}
			
			public void Serialize(XmlElement e) {
				PosXml.WriteFloat(e, "px", px);	
				PosXml.WriteFloat(e, "py", py);
				PosXml.WriteFloat(e, "pz", pz);	
				
				PosXml.WriteFloat(e, "rx", rx);	
				PosXml.WriteFloat(e, "ry", ry);	
				PosXml.WriteFloat(e, "rz", rz);	
				PosXml.WriteFloat(e, "rw", rw);		
			}
			public void Deserialize(XmlElement e) {
				px = PosXml.ReadFloat(e,"px", px);
				py = PosXml.ReadFloat(e,"py", py);
				pz = PosXml.ReadFloat(e,"pz", pz);
				
				rx = PosXml.ReadFloat(e,"rx", rx);
				ry = PosXml.ReadFloat(e,"ry", ry);
				rz = PosXml.ReadFloat(e,"rz", rz);
				rw = PosXml.ReadFloat(e,"rw", rw);
			}		
		}
        
        /// <summary>
        /// Holds one VolumeSetter's fade multiplier and mute flag; SaveGameData keys it by the
        /// setter's object name.
        /// </summary>
        [Serializable]
        public class VolumeSetterData : IXmlSerializable {
            public float FadeMultiplier;
            public bool Mute;

            public VolumeSetterData() { }

            public VolumeSetterData(float FadeMultiplier, bool Mute) {
                this.FadeMultiplier = FadeMultiplier;
                this.Mute = Mute;
            }

            public void Serialize(XmlElement e) {
                PosXml.WriteFloat(e, "FadeMultiplier", FadeMultiplier);
                PosXml.WriteBool(e, "Mute", Mute);
            }
            public void Deserialize(XmlElement e) {
                FadeMultiplier = PosXml.ReadFloat(e, "FadeMultiplier", FadeMultiplier);
                Mute = PosXml.ReadBool(e, "Mute", Mute);
            }
        }
		
		/// <summary>
		/// Everything one save file holds: Save fills it from the current scene, Load writes it
		/// back, and Serialize and Deserialize move it to and from XML under the same names.
		/// </summary>
		[Serializable]
		private class SaveGameData : IXmlSerializable {
			/// <summary>
			/// Written as a float, and read back with -1.0f as the third argument rather than the
			/// field's current value.
			/// </summary>
			public double version = 0.1;
			public string currentScene;
			public string currentCamera;
			public PosScript.ScriptData scriptData;
			
			public IDictionary<string, CharacterData> characterData = new Dictionary<string, CharacterData>();
			public IDictionary<string, int> interactionData = new Dictionary<string, int>();
            public IDictionary<string, VolumeSetterData> volumeSetterData = new Dictionary<string, VolumeSetterData>();
            public IDictionary<string, bool> lightData = new Dictionary<string, bool>();
            
            public IXmlSerializable customSaveElementsObject;
			
			public SaveGameData() {}
			
			public void Save() {
				currentScene = Application.loadedLevelName;
				currentCamera = Camera.main.name;
				
				PosScript script = PosScript.CurrentSceneScript;
				scriptData = script.SaveScriptData();
				
				// Child names under "Characters" must be unique, because Dictionary.Add throws
				// ArgumentException on a repeated key.
				characterData.Clear();
				GameObject characters = GameObject.Find("Characters");
				if (characters != null) {
					foreach (Transform character in characters.transform) {
						characterData.Add(character.name,
							new CharacterData(character.position, character.rotation));
					}
				}
				
				interactionData.Clear();
				List<string> duplicates = new List<string>();
				GameObject interactions = GameObject.Find("Interactions");
				if (interactions != null) {
					// A name that appears more than once is dropped from the save and held in
					// duplicates, so later copies cannot add it back. For example, three children
					// named "Door" leave no "Door" entry.
					foreach (Transform interaction in interactions.transform) {
						if(interactionData.ContainsKey(interaction.name)) {
							interactionData.Remove(interaction.name);
							duplicates.Add(interaction.name);
						}
						else if(!duplicates.Contains(interaction.name)) {
							// Only the layer number is kept for each interaction, and Load
							// restores nothing else.
							interactionData.Add(interaction.name,
								interaction.gameObject.layer);
						}
					}
				}
				
				volumeSetterData.Clear();
				UnityEngine.Object[] volumeSetters = UnityEngine.Object.FindSceneObjectsOfType(typeof(VolumeSetter));
				foreach (UnityEngine.Object o in volumeSetters) {
					VolumeSetter vs = (VolumeSetter)o;
					// Indexer assignment means a later setter with the same name overwrites an
					// earlier one instead of throwing.
					volumeSetterData[vs.name] = new VolumeSetterData(vs.FadeMultiplier, vs.Mute);
				}
                lightData.Clear();
				UnityEngine.Object[] lights = UnityEngine.Object.FindSceneObjectsOfType(typeof(Light));
				foreach (UnityEngine.Object o in lights) {
					Light l = (Light)o;
					// Lights are keyed by parent name and own name, e.g. light "Lamp" under "Hall"
					// gives "Hall_Lamp"; lights with no parent are not saved.
					if (l.transform.parent != null) {
						lightData[l.transform.parent.name + "_" + l.name] = l.enabled;
					}
				}
				
				// Serialize calls this object directly, so it must be non-null before the data is
				// written.
				customSaveElementsObject = LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetSaveElements();
			}
			
			public void Load() {
                // When the saved camera is not the current main camera, the two swap the
                // MainCamera tag and their enabled state, so Camera.main then returns the saved
                // camera.
                if (Camera.main.name != currentCamera) {
                    Camera main = Camera.main;

                    //enable the saved camera
                    Camera savedCamera = GameObject.Find(currentCamera).GetComponent<Camera>();
                    savedCamera.tag = "MainCamera";
                    savedCamera.enabled = true;

                    //disable the current main camera
                    main.tag = "Camera";
                    main.enabled = false;
                }
				PosScript script = PosScript.CurrentSceneScript;
				script.LoadScriptData(scriptData);
				
				// Every step below only touches objects whose names appear in the saved
				// dictionaries; objects missing from the save keep their current state.
				GameObject characters = GameObject.Find("Characters");
				if (characters != null) {
					foreach (Transform character in characters.transform) {
						if (characterData.ContainsKey(character.name)) {
							character.position = characterData[character.name].Position;
							character.rotation = characterData[character.name].Rotation;
						}
					}
				}

				GameObject interactions = GameObject.Find("Interactions");
				if (interactions != null) {
					foreach (Transform interaction in interactions.transform) {
						if (interactionData.ContainsKey(interaction.name)) {
							interaction.gameObject.layer = interactionData[interaction.name];
						}
					}
				}
				
				UnityEngine.Object[] volumeSetterArray = UnityEngine.Object.FindSceneObjectsOfType(typeof(VolumeSetter));
				foreach (UnityEngine.Object o in volumeSetterArray) {
					VolumeSetter vs = (VolumeSetter)o;
					if (volumeSetterData.ContainsKey(vs.name)) {
						vs.FadeMultiplier = volumeSetterData[vs.name].FadeMultiplier;
						vs.Mute = volumeSetterData[vs.name].Mute;
					}
				}
				
				UnityEngine.Object[] lightArray = UnityEngine.Object.FindSceneObjectsOfType(typeof(Light));
				foreach (UnityEngine.Object o in lightArray) {
					Light l = (Light)o;
					if (l.transform.parent != null) {
						string key = l.transform.parent.name + "_" + l.name;
						if (lightData.ContainsKey(key)) {
							l.enabled = lightData[key];
						}
					}
				}
				
				LogicManager.LogicManager.InterfaceManager.CustomSaveElements.SetSaveElements(customSaveElementsObject);
			}
			
			public void Serialize(XmlElement e) {
				PosXml.WriteFloat(e, "version", (float)this.version);
				PosXml.WriteParameter(e, "currentScene", this.currentScene);
				PosXml.WriteParameter(e, "currentCamera", this.currentCamera);
				PosXml.WriteObject(e, "scriptData", this.scriptData);
				PosXml.WriteObject(e, "characterData", this.characterData);
				PosXml.WriteObject(e, "interactionData", this.interactionData);
				PosXml.WriteObject(e, "volumeSetterData", this.volumeSetterData);
				PosXml.WriteObject(e, "lightData", this.lightData);
                
                // Custom elements write into the root element itself rather than a child of their
                // own, so their names share the root with the fields above.
                customSaveElementsObject.Serialize(e);
			}
			public void Deserialize(XmlElement e) {
				this.version = PosXml.ReadFloat(e, "version", -1.0f);
				this.currentScene = PosXml.ReadParameter(e, "currentScene", this.currentScene);
				this.currentCamera = PosXml.ReadParameter(e, "currentCamera", this.currentCamera);
				this.scriptData = (PosScript.ScriptData)PosXml.ReadObject(e, "scriptData", this.scriptData);
				this.characterData = (IDictionary<string,CharacterData>)PosXml.ReadObject(e, "characterData", this.characterData);
				this.interactionData = (IDictionary<string,int>)PosXml.ReadObject(e, "interactionData", this.interactionData);
				this.volumeSetterData = (IDictionary<string, VolumeSetterData>)PosXml.ReadObject(e, "volumeSetterData", this.volumeSetterData);
				this.lightData = (IDictionary<string, bool>)PosXml.ReadObject(e, "lightData", this.lightData);
                // A default object from the interface manager supplies the concrete type, then
                // reads its values from the same root element that Serialize wrote them to.
                customSaveElementsObject = LogicManager.LogicManager.InterfaceManager.CustomSaveElements.GetDefaultSaveElements();
                customSaveElementsObject.Deserialize(e);
			}
		}
	
	
		public class SaveGameInfo {
			public readonly string name;
			public readonly DateTime timestamp;
			public readonly string screenshotPath;
			
			/// <summary>
			/// Private, so the only instances are those that Load builds from files found on disk.
			/// </summary>
			private SaveGameInfo(FileInfo fileInfo) {
				this.name = Path.GetFileNameWithoutExtension(fileInfo.Name);
				this.timestamp = fileInfo.LastWriteTime;
				// Cleared to null below when no .png with the same base name sits beside the save.
				this.screenshotPath = GetScreenshotPath(this.name);
				
				if (!File.Exists(this.screenshotPath)) {
					this.screenshotPath = null;
				}
			}
			
			public static List<SaveGameInfo> Load() {
				List<SaveGameInfo> list = new List<SaveGameInfo>();
				
				DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
				foreach (FileInfo fi in dir.GetFiles("*." + fileExtension)) {
					list.Add(new SaveGameInfo(fi));
				}
				// Oldest first, by the "NNN_" number, whatever order the file system lists them in.
				list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
				
				return list;
			}
		}
		
		
		/// <summary>
		/// True from the start of Load(XmlDocument) until LoadData finishes; reset at once if
		/// deserializing throws.
		/// </summary>
		private static bool isLoading = false;
		
		
		public static bool IsNewGame { get; set; }
		
		private static SaveGame instance;
		
		private List<GameObject> listeners;
		private SaveGameData data;
		
		/// <summary>
		/// Only the first constructed object becomes the instance and gets a listener list and
		/// data; the Instance getter creates it on first static use.
		/// </summary>
		public SaveGame() {
			if (instance == null) {
				instance = this;
				listeners = new List<GameObject>();
				data = new SaveGameData();
			}
		}
		
		
		private static SaveGame Instance {
			get {
				if (instance == null) {
					new SaveGame();
				}
				return instance;
			}
		}
		
		public static bool IsLoading {
			get { return SaveGame.isLoading; }
		}
		
		
		/// <summary>
		/// Returns the same GameObject for chaining; registering it twice makes it receive each
		/// message twice.
		/// </summary>
		public static GameObject RegisterListener(GameObject listener) {
			Instance.listeners.Add(listener);
			
			return listener;
		}
		/// <summary>
		/// Removes a single occurrence and reports whether the object was registered at all.
		/// </summary>
		public static bool UnregisterListener(GameObject listener) {
			if (!Instance.listeners.Contains(listener)) {
				return false;
			}
			
			Instance.listeners.Remove(listener);
			
			return true;
		}
		
		private static void SendMessages(string message) {
			foreach (GameObject listener in Instance.listeners) {
				// SendMessage invokes the method with this name on the listener's components.
				listener.SendMessage(message);
			}
		}
		
		private static string fileExtension = "sav";
		private static string imgExtension = "png";
		
		/// <summary>
		/// Turns underscores into spaces and splits lower-to-upper case changes, e.g.
		/// "MainHall_two" becomes "MainHall two" and then "Main Hall two".
		/// </summary>
		public static string GetFilesafeSceneName() {
			string name = Application.loadedLevelName;
			name = name.Replace("_", " ");
			for (int i = 1; i < name.Length; i++) {
				// The index keeps advancing after an insert, so the shifted capital is next
				// compared with the new space and gets no second space.
				if (name[i] >= 'A' && name[i] <= 'Z' &&
					name[i-1] >= 'a' && name[i-1] <= 'z') {
					//insert space
					name = name.Substring(0, i) + " " + name.Substring(i, name.Length-i);
				}
			}
			return name;
		}
		
		private static string GetSaveGamePath(string filename) {
			return Application.persistentDataPath + "/" + filename + "." + fileExtension;
		}
		private static string GetScreenshotPath(string filename) {
			return Application.persistentDataPath + "/" + filename + "." + imgExtension;
		}

		public static List<SaveGameInfo> SaveGames {
			get { return SaveGameInfo.Load(); }
		}

		/// <summary>
		/// Captures and serializes the scene before opening the file, so an exception there leaves
		/// any existing file untouched; FileMode.Create then replaces a file of the same name.
		/// </summary>
		public static string Save(string name) {
			string path = SaveGame.GetSaveGamePath(name);
			
			XmlDocument doc = new XmlDocument();
			
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", "yes"));
			doc.AppendChild(doc.CreateElement("saveGame"));
			
			
			Instance.data.Save();
			Instance.data.Serialize(doc.DocumentElement);
			
			try {
				using (Stream stream = new FileStream(path, FileMode.Create)) {
					doc.Save(stream);
				}
				
				Debug.Log("Saved game to file " + path);

                SendMessages("SaveGameSaved");
				// Returns where the matching screenshot belongs rather than the save path; nothing
				// is written there, and null means the write failed.
				return GetScreenshotPath(name);
			}
			catch (Exception e) {
				Debug.LogError("Failed to serialize object to file " + path + " (Reason: " + e.ToString() + ")");
				return null;
			}
		}
		
		/// <summary>
		/// On malformed data it clears isLoading and rethrows. On success it only starts the scene
		/// load and returns true; the saved values are applied later, in LoadData.
		/// </summary>
		public static bool Load(XmlDocument doc) {
			isLoading = true;

			try {
				Instance.data = new SaveGameData();
				Instance.data.Deserialize(doc.DocumentElement);
			}
			catch {
				isLoading = false;
				throw;
			}

			PosUI.LoadLevel(Instance.data.currentScene, true);
			
			return true;
		}
		
		public static bool Load(string name) {
			string path = SaveGame.GetSaveGamePath(name);
			
			Stream stream = new FileStream(path, FileMode.Open);
			XmlDocument doc = new XmlDocument();
			// With no resolver, the parser fetches no external resources that the file refers to.
			doc.XmlResolver = null;
			
			bool result = false;
			try {
				doc.Load(stream);
				// Parse errors and exceptions from Load(doc) are logged and leave result false;
				// the finally block closes the stream either way.
				result = Load(doc);
			}
			catch(Exception e) {
				Debug.LogError("Failed to deserialize file " + path + " to object (Reason: " + e.ToString() + ")");
			}
			finally {
				stream.Close();
			}
			
			if (result) {
				Debug.Log("Loaded game from file " + path);
			}
			
			return result;
		}
		
		/// <summary>
		/// Call this only after a successful Load, once the saved scene is active, because
		/// SaveGameData.Load finds objects by name in the current scene.
		/// </summary>
		public static void LoadData() {
			Instance.data.Load();
			isLoading = false;
            SendMessages("SaveGameLoaded");
		}
		
		/// <summary>
		/// Missing files are skipped, so deleting an unknown name still returns true and sends
		/// SaveGameDeleted.
		/// </summary>
		public static bool Delete(string name) {
			string path = SaveGame.GetSaveGamePath(name);
			string imgPath = SaveGame.GetScreenshotPath(name);
			
			try {
				if (File.Exists(path)) {
					File.Delete(path);
				}
				if (File.Exists(imgPath)) {
					File.Delete(imgPath);
				}
				
				SendMessages("SaveGameDeleted");
				
				return true;
			}
			catch(Exception e) {
				Debug.LogError("Failed to delete file " + path + " (Reason: " + e.ToString() + ")");
				return false;
			}
		}
		
		/// <summary>
		/// Names become file names through GetSaveGamePath. Null, empty and whitespace-only names
		/// are rejected, as is any name containing \ / ? % * : | " &lt; &gt;; e.g. "Slot 1" passes
		/// and "A:B" fails.
		/// </summary>
		public static bool IsValidSaveGameName(string name) {
			if (name == null) {
				return false;
			}
			
			if (name.Trim().Length == 0) {
				return false;
			}
			
			if (name.Contains(@"\")) {
				return false;
			}
			if (name.Contains(@"/")) {
				return false;
			}
			if (name.Contains(@"?")) {
				return false;
			}
			if (name.Contains(@"%")) {
				return false;
			}
			if (name.Contains(@"*")) {
				return false;
			}
			if (name.Contains(@":")) {
				return false;
			}
			if (name.Contains(@"|")) {
				return false;
			}
			if (name.Contains(@"""")) {
				return false;
			}
			if (name.Contains(@"<")) {
				return false;
			}
			if (name.Contains(@">")) {
				return false;
			}
			
			return true;
		}
	}
}
