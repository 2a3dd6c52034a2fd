/*
 * Spreads one localized string over several TextLabels. The text for the key, optionally passed
 * through PrepareText, is split on the "<next>" marker, and each piece goes to the label at the
 * same position. It subscribes to language changes on the first refresh and unsubscribes on
 * destroy.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Tween;
using System.Collections.Generic;

public class MultiplyLocalized : MonoBehaviour
{
    public List<TextLabel> Labels;

    [SerializeField]
    private string _localizationKey;
    
    public string LocalizationKey
    {
        get
        {
            return _localizationKey;
        }
        set
        {
            _localizationKey = value;
            UpdateText();
        }
    }

    /// <summary>
    /// Optional hook run on the whole string before splitting, so its output decides how the text
    /// is divided into pieces.
    /// </summary>
    public Func<string, string> PrepareText;

    private bool _initialized;

    void Start()
    {
        UpdateText();
    }

    private void Initialize()
    {
        if (!_initialized)
        {
            LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
            _initialized = true;
        }
    }

    public void UpdateText()
    {
        OnChangeLanguage(LanguageManager.Instance);
    }

    private void OnChangeLanguage(LanguageManager languageManager)
    {
        Initialize();
        // Both early returns happen after Initialize, so the language subscription is still made.
        if (Labels == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(_localizationKey))
        {
            return;
        }
        var text = languageManager.GetTextValue(_localizationKey);
        if (PrepareText != null)
        {
            text = PrepareText(text);
        }
        var labels = text.Split(new string[] { "<next>" }, StringSplitOptions.None);
        // The piece count must equal the label count exactly; otherwise an error is logged and
        // every label keeps its old text. For example, "A<next>B" fills two labels but not three.
        if(labels == null || labels.Length != Labels.Count)
        {
            Debug.LogError("MultiplyLocalized not found");
            return;
        }
        for (var i = 0; i < Labels.Count; i++)
        {
            var label = Labels[i];
            // Null entries are skipped but still consume their piece, which keeps the pieces
            // aligned with label positions.
            if (label != null)
            {
                label.Text = labels[i];
            }
        }
    }

    private void OnDestroy()
    {
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }
}
