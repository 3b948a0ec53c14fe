// Stand-in for TextMeshPro: text graphics and the input field.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object { }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public TMP_FontAsset font;
        public Material fontSharedMaterial;
        public float fontSize = 36f;
        public float fontSizeMin;
        public float fontSizeMax;
        public bool enableAutoSizing;
        public bool richText = true;
        public TextAlignmentOptions alignment;
        public TextWrappingModes textWrappingMode = TextWrappingModes.Normal;
        public TextOverflowModes overflowMode;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public enum TextAlignmentOptions
    {
        TopLeft,
        Left
    }

    public enum TextWrappingModes
    {
        NoWrap,
        Normal
    }

    public enum TextOverflowModes
    {
        Overflow,
        Ellipsis
    }

    public class TMP_InputField : Selectable
    {
        private string current = "";

        public RectTransform textViewport;
        public TMP_Text textComponent;
        public Graphic placeholder;
        public LineType lineType;
        public bool richText = true;
        public readonly UnityEvent<string> onValueChanged = new();

        public bool isFocused { get; private set; }

        /// <summary>A change raises onValueChanged, as typing does.</summary>
        public string text
        {
            get => current;
            set
            {
                if (current == value)
                    return;
                SetTextWithoutNotify(value);
                onValueChanged.Invoke(current);
            }
        }

        public void SetTextWithoutNotify(string value)
        {
            current = value ?? "";
            if (textComponent)
                textComponent.text = current;
        }

        public void ActivateInputField() => isFocused = true;

        public void DeactivateInputField() => isFocused = false;

        public enum LineType
        {
            SingleLine,
            MultiLineNewline
        }
    }
}
