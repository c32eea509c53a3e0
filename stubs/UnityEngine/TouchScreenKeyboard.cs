// Stand-in for Unity's TouchScreenKeyboard and TouchScreenKeyboardType. Opening prints a line;
// the host types the text with HostSubmit, which finishes the keyboard.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0
    }

    public class TouchScreenKeyboard
    {
        private string m_Text;
        private bool m_Done;

        private TouchScreenKeyboard(string text)
        {
            m_Text = text ?? string.Empty;
        }

        // The keyboard opened last, or null; the host's "type TEXT" goes to it.
        public static TouchScreenKeyboard HostOpened { get; private set; }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public bool done
        {
            get { return m_Done; }
        }

        // The host only submits; it has no way to cancel.
        public bool wasCanceled
        {
            get { return false; }
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            TouchScreenKeyboard keyboard = new TouchScreenKeyboard(text);
            HostOpened = keyboard;
            Engine.Print("Keyboard opened with text \"" + keyboard.m_Text + "\"");
            return keyboard;
        }

        // The host types text and confirms it on the last opened keyboard.
        public static void HostSubmit(string text)
        {
            TouchScreenKeyboard keyboard = HostOpened;
            if (keyboard == null)
            {
                return;
            }
            keyboard.text = text;
            keyboard.m_Done = true;
        }
    }
}
