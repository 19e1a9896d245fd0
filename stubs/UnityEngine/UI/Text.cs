// Stand-in for Unity's UnityEngine.UI.Text (engine stand-in; see README).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] protected string m_Text = string.Empty;

        public Font font
        {
            get { return m_Font; }
            // Unity also moves the text between its font-update trackers when the font changes;
            // this stub only stores the font and marks everything dirty.
            set
            {
                if (m_Font == value)
                    return;
                m_Font = value;
                SetAllDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value)
                    return;
                m_FontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                        return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                    SetLayoutDirty();
                }
            }
        }
    }
}
