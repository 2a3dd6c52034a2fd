// Stand-in for SmartLocalization (SmartLocalization): texts come from the language files in
// src/Resources/Languages, one JSON object of keys and texts per language; listeners are told of a
// change of language.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager _instance;
        private Dictionary<string, string> _texts;

        static LanguageManager()
        {
            Engine.Resetting += () => _instance = null;
        }

        private LanguageManager(string language)
        {
            _texts = Load(language);
        }

        public static LanguageManager Instance => _instance ??= new LanguageManager("en");
        public static bool HasInstance => _instance != null;

        public event Action<LanguageManager> OnChangeLanguage;

        private static Dictionary<string, string> Load(string language) =>
            JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("Languages/" + language).text);

        public void ChangeLanguage(string language)
        {
            _texts = Load(language);
            OnChangeLanguage?.Invoke(this);
        }

        /// <summary>A key with no text logs an error and comes back as it is.</summary>
        public string GetTextValue(string key)
        {
            if (_texts.TryGetValue(key, out var text))
            {
                return text;
            }

            Debug.LogError("No text for " + key);
            return key;
        }
    }
}
