// Stand-in for Hive's UI (global namespace and Hive): buttons answering their TapGesture, the store
// button, text labels, the dialog base with its shade, and the message dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using Hive;
using Hive.InAppPurchases;
using TouchScript.Gestures;
using UnityEngine;

public class TextLabel : MonoBehaviour
{
    public string Text { get; set; } = string.Empty;
    public Color Color { get; set; } = Color.white;
    public Font Font { get; set; }

    /// <summary>Rebuilds the label's text mesh; headless there is none to rebuild.</summary>
    public void Update()
    {
    }
}

[RequireComponent(typeof(TapGesture), typeof(CircleCollider2D))]
public class Button : MonoBehaviour
{
    public event EventHandler OnPressed;

    public Collider2D Collider => GetComponent<Collider2D>();

    private void Awake() => GetComponent<TapGesture>().Tapped += (sender, args) =>
    {
        SoundManager.Instance.PlayAny(Game.DefaultButtonSfxs);
        OnTapped();
    };

    protected virtual void OnTapped() => Press();

    protected void Press() => OnPressed?.Invoke(this, EventArgs.Empty);
}

public class ScaleButton : Button
{
}

public class SelectScaleButton : ScaleButton
{
    public bool Selected { get; set; }
}

/// <summary>Shows its product's price once the store has reported; a tap buys it, and only a paid purchase presses it.</summary>
public class InAppButton : Button
{
    [SerializeField]
    private TextLabel _label;

    private InAppProduct _product;

    public string NonLoadedString { get; set; }

    public void Init(InAppProduct product)
    {
        _product = product;
        _label.Text = InAppPurchases.IsLoaded ? product.LocalizedPrice : NonLoadedString;
    }

    protected override void OnTapped()
    {
        InAppPurchases.Purchase(_product, paid =>
        {
            if (paid)
            {
                Press();
            }
        });
    }
}

public class MessageDialog : Dialog
{
    public struct Data
    {
        public string caption;
        public string message;
        public string okButtonText;
    }

    [SerializeField]
    private TextLabel _caption, _message, _okButtonText;

    [SerializeField]
    private Button _okButton, _closeButton;

    public static void Show(Data data, Action<Dialog, string> callback)
    {
        var dialog = Show<MessageDialog>(callback);
        dialog._caption.Text = data.caption;
        dialog._message.Text = data.message;
        dialog._okButtonText.Text = data.okButtonText;
        dialog._okButton.OnPressed += (sender, args) => dialog.Close("POSITIVE");
        dialog._closeButton.OnPressed += (sender, args) => dialog.Close(CloseResult);
    }
}

namespace Hive
{
    /// <summary>A dialog from its prefab, over a DialogShade; closing destroys it and hands its result on.</summary>
    public class Dialog : MonoBehaviour
    {
        public const string CloseResult = "CLOSE";

        private static readonly List<Dialog> _open = new List<Dialog>();

        private Action<Dialog, string> _callback;

        static Dialog()
        {
            Engine.Resetting += _open.Clear;
        }

        internal static Dialog Top => _open.LastOrDefault();

        protected static T Show<T>(Action<Dialog, string> callback) where T : Dialog
        {
            var dialog = Instantiate(Resources.Load<T>("Prefabs/Dialogs/" + typeof(T).Name));
            dialog._callback = callback;
            _open.Add(dialog);
            if (_open.Count == 1)
            {
                FindObjectOfType<DialogShade>()?.Show();
            }

            SoundManager.Instance.PlayAny(Game.DefaultDialogOpenSfxs);
            return dialog;
        }

        public void Close(string result)
        {
            if (!_open.Remove(this))
            {
                return;
            }

            if (_open.Count == 0)
            {
                FindObjectOfType<DialogShade>()?.Hide();
            }

            Destroy(gameObject);
            _callback?.Invoke(this, result);
        }

        public virtual void OnBackButtonPressed() => Close(CloseResult);
    }

    public class DialogShade : MonoBehaviour
    {
        private bool _shown;

        /// <summary>False when the shade is already shown.</summary>
        public virtual bool Show()
        {
            var changed = !_shown;
            _shown = true;
            return changed;
        }

        public virtual bool Hide()
        {
            var changed = _shown;
            _shown = false;
            return changed;
        }
    }
}
