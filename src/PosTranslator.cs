/*
 * Loads the list of available languages and the dictionary for the chosen language from XML
 * resources, and looks up translated strings by key. The static constructor builds the language
 * map, drops languages without a dictionary resource, then loads the current dictionary through
 * Refresh. Lookups and reloads share one lock, so a reload swaps the whole dictionary while
 * readers wait.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Specialized;
using System.Collections.Generic;
using Melnoro.Utilities;

public class PosTranslator
{
	private static StringDictionary languageMap;
	private static StringDictionary translationDictionary;
	private static object translationLock;
	private static string currentLanguage;

	static PosTranslator()
	{
		XmlDocument doc = PosXml.LoadXmlDocument("Translations/Languages");
		if (doc == null)
		{
			languageMap = new StringDictionary();
		}
		else
		{
			languageMap = PosXml.ReadTranslationDictionary(doc.DocumentElement);
		}

		List<string> keys = GetLanguageKeys();
		foreach (string key in keys)
		{
			// Languages listed without a Dictionary resource are dropped so they cannot be chosen.
			Object obj = Resources.Load("Translations/" + key + "/Dictionary");
			if (obj == null)
			{
				languageMap.Remove(key);
			}
		}
		
		// Created before Refresh, since LoadDictionary locks on it.
		translationLock = new object();
		Refresh();
	}

	public static List<string> GetLanguageKeys()
	{
		List<string> keys = new List<string>();
		foreach (string key in languageMap.Keys)
		{
			keys.Add(key);
		}
		// Returns a sorted copy, so callers may change it freely.
		keys.Sort();
		return keys;
	}

	public static string GetLanguage(string languageKey)
	{
		// StringDictionary gives null for an unknown key.
		return languageMap[languageKey];
	}
	
	public static void Refresh()
	{
		LoadDictionary(PosPrefsManager.GetGameplayLanguage());
	}

	private static void LoadDictionary(string folderName)
	{
		lock (translationLock)
		{
			XmlDocument doc = PosXml.LoadXmlDocument("Translations/" + folderName + "/Dictionary");
			if (doc == null)
			{
				// A missing file leaves an empty dictionary, so lookups fall back to their
				// defaults.
				translationDictionary = new StringDictionary();
			}
			else
			{
				translationDictionary = PosXml.ReadTranslationDictionary(doc.DocumentElement);
			}
		}
	}

	public static string GetValue(string key)
	{
		// With no translation, the key itself is returned.
		return GetValue(key, key);
	}

	public static string GetValue(string key, string defaultValue)
	{
		lock (translationLock)
		{
			string ret = translationDictionary[key];
			if (ret == null)
				return defaultValue;
			return ret;
		}
	}

	public static bool HasKey(string key)
	{
		lock (translationLock)
		{
			return translationDictionary.ContainsKey(key);
		}
	}

	public static bool HasValue(string val)
	{
		lock (translationLock)
		{
			return translationDictionary.ContainsValue(val);
		}
	}
}
