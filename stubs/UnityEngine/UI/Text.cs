// Stand-in for Unity's UnityEngine.UI.Text and UnityEngine.Font (the engine is not on this machine):
// the text is kept; nothing is drawn.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] Font m_Font;
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? string.Empty;
        }
        public Font font { get => m_Font; set => m_Font = value; }
    }
}
