/*
 * Extension helpers for input controls: one switches the keyboard to an English layout on focus,
 * the others show validation texts in a tooltip beside a control. The texts come from
 * Component.ResourceHelper by name. Each control gets one ToolTip, made on its first message and
 * dropped when the control is disposed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Storm.Component.Helpers
{
    public static class ControlHelper
    {
        /// <summary>
        /// Keyed by control, so a repeated message reuses the same tooltip.
        /// </summary>
        private static readonly Dictionary<Control, ToolTip> Messages = new Dictionary<Control, ToolTip>();

        /// <summary>While the control or one of the others has focus, the keyboard types English, where such a layout is installed.</summary>
        public static void RegisterEnglishInputWith(this Control control, Control[] others)
        {
            foreach (var item in others.Concat(new[] { control }))
            {
                // Each call adds another handler, so registering a control twice runs the switch
                // twice.
                item.Enter += (sender, e) =>
                {
                    // Takes the first installed layout whose culture is English; with none, the
                    // layout stays as it is.
                    var english = InputLanguage.InstalledInputLanguages.Cast<InputLanguage>().FirstOrDefault(x => x.Culture.TwoLetterISOLanguageName == "en");
                    if (english != null)
                    {
                        InputLanguage.CurrentInputLanguage = english;
                    }
                };
            }
        }

        /// <summary>False, with a message beside the control, when the control is empty.</summary>
        public static bool IsValidRequired(this Control control, string caption, TabAlignment alignment)
        {
            if (string.IsNullOrWhiteSpace(control.Text))
            {
                ShowMessage(control, string.Format(ResourceHelper.GetString("MsgRequired_"), caption), alignment);
                return false;
            }
            // A valid value hides the message left by an earlier failed check.
            if (Messages.TryGetValue(control, out var message))
            {
                message.Hide(control);
            }
            return true;
        }

        /// <summary>Tells beside the control that its value already exists.</summary>
        public static void IsExists(this Control control, string caption, TabAlignment alignment)
        {
            ShowMessage(control, string.Format(ResourceHelper.GetString("MsgExists_"), caption), alignment);
        }

        private static void ShowMessage(Control control, string text, TabAlignment alignment)
        {
            var size = TextRenderer.MeasureText(text, control.Font);
            // Offsets are relative to the control. Left puts the tip its text width plus 16 pixels
            // to the left, Top puts it its height plus 16 above, Bottom puts it just under, and
            // any other value just to the right.
            var location = alignment == TabAlignment.Left ? new Point(-size.Width - 16, 0)
                         : alignment == TabAlignment.Top ? new Point(0, -size.Height - 16)
                         : alignment == TabAlignment.Bottom ? new Point(0, control.Height)
                         : new Point(control.Width, 0);
            if (!Messages.TryGetValue(control, out var message))
            {
                Messages[control] = message = new ToolTip();
                control.Disposed += (sender, e) => Messages.Remove(control);
            }
            message.Show(text, control, location, 3000);
        }
    }
}
