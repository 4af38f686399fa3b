// Stand-in for the host client's common UI library: message dialogs and the tab state.
using System;
using System.Windows.Forms;

namespace VpxClientCommon
{
    public enum TabState
    {
        NotCreated
    }
}

namespace VpxClientCommon.Util
{
    public static class Dialogs
    {
        /// <summary>When true no box is shown and every dialog answers OK (for tests).</summary>
        public static bool Silent;

        /// <summary>The text of the last dialog.</summary>
        public static string LastMessage;

        public static void ShowException(Exception e)
        {
            ShowException(e, "Error");
        }

        public static void ShowException(Exception e, string caption)
        {
            Show(e.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowWarning(string text, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton)
        {
            return Show(text, caption, buttons, MessageBoxIcon.Warning, defaultButton);
        }

        private static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            LastMessage = text;
            if (Silent)
            {
                return DialogResult.OK;
            }
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
