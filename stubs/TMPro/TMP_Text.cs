// Stand-in for the TextMeshPro package (TMPro): TMP_Text, TextMeshProUGUI, TextMeshPro (plain: text and colour).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";

        // The label's text as shown; the host reads it to show open windows.
        public virtual string text { get { return m_text; } set { m_text = value; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
