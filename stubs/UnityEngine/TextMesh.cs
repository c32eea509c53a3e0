// Stand-in for Unity's TextMesh, Font and TextAnchor: the text and its settings are
// kept, nothing is drawn. The renderer's bounds of a text come from a monospace estimate (see
// TextMesh.LocalBox), so fitting code that reads renderer.bounds.size reacts to the text's length,
// line count and characterSize.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class TextMesh : Component
    {
        // The estimate: every character is CharacterWidth wide and every line LineHeight high,
        // in units of characterSize (times fontSize / DefaultFontSize when fontSize is set).
        internal const float CharacterWidth = 0.5f;
        internal const float LineHeight = 1.0f;
        internal const float DefaultFontSize = 13.0f;

        private string m_Text = "";
        private TextAnchor m_Anchor = TextAnchor.UpperLeft;
        private float m_CharacterSize = 1.0f;
        private int m_FontSize;
        private Font m_Font;
        private float m_LineSpacing = 1.0f;
        private float m_OffsetZ;
        private float m_TabSize = 4.0f;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public TextAnchor anchor
        {
            get { return m_Anchor; }
            set { m_Anchor = value; }
        }

        public float characterSize
        {
            get { return m_CharacterSize; }
            set { m_CharacterSize = value; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        // The text box in the object's own space (the transform adds position, rotation and
        // lossy scale). With s = characterSize * (fontSize > 0 ? fontSize / 13 : 1):
        //   width  = 0.5 * s * (characters of the longest line, a tab counting tabSize characters)
        //   height = s * (1 + (lines - 1) * lineSpacing)
        // placed by the anchor (UpperLeft: the box runs right and down from the origin; Middle:
        // centred vertically; Center: centred horizontally; ...), at z = offsetZ. Empty text has
        // no box.
        internal bool LocalBox(out Vector3 min, out Vector3 max)
        {
            min = Vector3.zero;
            max = Vector3.zero;
            if (m_Text.Length == 0)
            {
                return false;
            }
            string[] lines = m_Text.Replace("\r\n", "\n").Split('\n');
            float longest = 0f;
            foreach (string line in lines)
            {
                float length = 0f;
                foreach (char c in line)
                {
                    length += c == '\t' ? m_TabSize : 1f;
                }
                if (length > longest)
                {
                    longest = length;
                }
            }
            float scale = m_CharacterSize * (m_FontSize > 0 ? m_FontSize / DefaultFontSize : 1f);
            float width = longest * CharacterWidth * scale;
            float height = LineHeight * scale * (1f + (lines.Length - 1) * m_LineSpacing);

            int column = (int)m_Anchor % 3;
            int row = (int)m_Anchor / 3;
            float left = column == 0 ? 0f : (column == 1 ? -width * 0.5f : -width);
            float top = row == 0 ? 0f : (row == 1 ? height * 0.5f : height);
            min = new Vector3(left, top - height, m_OffsetZ);
            max = new Vector3(left + width, top, m_OffsetZ);
            return true;
        }
    }
}
