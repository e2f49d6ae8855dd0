using System;
using System.Windows.Forms;

namespace Storm.Component
{
    public static class MsgBox
    {
        public static void ShowError(Exception ex)
        {
            MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Yes or No; the Yes button is the default one only when defaultYes.</summary>
        public static DialogResult ShowQuestion(string text, string caption, bool defaultYes)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                defaultYes ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
        }
    }
}
