// Stand-in for TextMeshPro's TMPro.TMP_InputField: an editable text field holding its text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
