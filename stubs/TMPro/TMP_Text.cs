// Stand-in for TextMeshPro's TMPro.TMP_Text, TextMeshProUGUI (UI text) and TextMeshPro (world text): they
// hold their text, font, size and colour; nothing is drawn (the host prints the text of active ones).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private float m_fontSize = 36f;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        /// <summary>The alpha of color.</summary>
        public float alpha
        {
            get { return color.a; }
            set
            {
                Color c = color;
                c.a = value;
                color = c;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
