/*
 * Shows the localized text for a key on a TextLabel and refreshes it whenever LanguageManager
 * reports a language change. The subscription is made lazily on the first refresh, from Start or
 * from the LocalizationKey setter, and OnDestroy removes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Localized : MonoBehaviour
{
    [SerializeField]
    public TextLabel _label;

    [SerializeField]
    private string _localizationKey;

    [SerializeField]
    public bool _toUpper;

    private bool _initialized;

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

    void Start()
    {
        UpdateText();
    }

    /// <summary>
    /// Runs only once. It falls back to a TextLabel on this object when none is assigned.
    /// </summary>
    private void Initialize()
    {
        if (!_initialized)
        {
            if (_label == null)
            {
                _label = GetComponent<TextLabel>();
            }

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
        // A null or empty key clears the label instead of looking anything up.
        if (!string.IsNullOrEmpty(_localizationKey))
        {
            var text = languageManager.GetTextValue(_localizationKey);
            if (_toUpper)
            {
                text = text.ToUpper();
            }
            _label.Text = text;
            _label.Update();
        }
        else
        {
            _label.Text = string.Empty;
        }
    }

    private void OnDestroy()
    {
        // Checked first, so teardown only unsubscribes from a manager that already exists.
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }
}
