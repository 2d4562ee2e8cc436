// Stands in for the Unity engine (UnityEngine.UI): Text, Image and RawImage; text is measured with a fixed glyph width, no font.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }

        // A glyph is half the font size wide (a full one outside ASCII); rich-text tags take no room.
        float Width(string line)
        {
            float w = 0;
            foreach (var c in line) w += c < 128 ? fontSize * 0.5f : fontSize;
            return w;
        }

        string[] Lines() { return Regex.Replace(m_Text, "<[^>]*>", "").Split('\n'); }

        public virtual float preferredWidth
        {
            get
            {
                float w = 0;
                foreach (var line in Lines()) w = Math.Max(w, Width(line));
                return w;
            }
        }

        // Lines wrap at the rect's width.
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width;
                int lines = 0;
                foreach (var line in Lines()) lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(Width(line) / width)) : 1;
                return lines * fontSize;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        public virtual void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = sprite.rect.size;
            SetAllDirty();
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }
}
