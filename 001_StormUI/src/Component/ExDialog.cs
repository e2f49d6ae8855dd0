/*
 * Dialogs put their controls into a panel that fills the form. Ctrl plus a letter clicks the first
 * enabled, visible ExButtonLoading anywhere in the form whose ShortcutText is that letter; other
 * keys go on as usual.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Storm.Component
{
    /// <summary>Base of the dialogs: their controls go in <see cref="container"/>, and Ctrl with a
    /// button's shortcut letter clicks that button.</summary>
    public class ExDialog : Form
    {
        protected Panel container;

        public ExDialog()
        {
            container = new Panel { Name = "container", Dock = DockStyle.Fill };
            Controls.Add(container);
            Font = new Font("Khmer OS System", 9F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only Ctrl alone counts; Ctrl+Shift+S fails this test.
            if ((keyData & Keys.Modifiers) == Keys.Control)
            {
                // Ctrl+S gives "S", so ShortcutText must be the upper-case key name.
                var letter = (keyData & Keys.KeyCode).ToString();
                var button = Buttons(this).FirstOrDefault(x => x.ShortcutText == letter && x.Enabled && x.Visible);
                if (button != null)
                {
                    button.PerformClick();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private static System.Collections.Generic.IEnumerable<ExButtonLoading> Buttons(Control parent)
        {
            // Searches depth first in control order; a button's own children are not searched.
            return parent.Controls.Cast<Control>().SelectMany(x => x is ExButtonLoading button ? new[] { button } : Buttons(x));
        }
    }
}
