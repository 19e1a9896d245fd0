// Stand-in for TextMesh Pro's TMPro.TMP_Text and TMPro.TextMeshProUGUI (engine stand-in; see README).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// In this stub no glyphs are laid out from m_text, unlike TextMesh Pro, which builds a mesh of
    /// the characters from the font asset.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                    return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public void SetText(string text)
        {
            this.text = text;
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set
            {
                if (m_fontAsset == value)
                    return;
                m_fontAsset = value;
                SetAllDirty();
            }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set
            {
                if (m_fontSize == value)
                    return;
                m_fontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
