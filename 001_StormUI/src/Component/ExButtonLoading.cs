using System.Drawing;
using System.Windows.Forms;

namespace Storm.Component
{
    /// <summary>A button that shows its shortcut letter and is disabled while its work runs.</summary>
    public class ExButtonLoading : Button
    {
        public enum Aligment
        {
            Left,
            Right,
        }

        private Image defaultImage;
        private bool executing;

        public Image DefaultImage
        {
            get => defaultImage;
            set => Image = defaultImage = value;
        }

        /// <summary>While true the button is busy: disabled, with the wait cursor.</summary>
        public bool Executing
        {
            get => executing;
            set
            {
                executing = value;
                Enabled = !value;
                UseWaitCursor = value;
                Update();
            }
        }

        /// <summary>The letter that, with Ctrl, clicks the button in its dialog.</summary>
        public string ShortcutText { get; set; }

        public Aligment ShortcutAligment { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (!string.IsNullOrEmpty(ShortcutText))
            {
                var side = ShortcutAligment == Aligment.Left ? TextFormatFlags.Left : TextFormatFlags.Right;
                TextRenderer.DrawText(pevent.Graphics, ShortcutText, Font, Rectangle.Inflate(ClientRectangle, -6, 0), SystemColors.GrayText, side | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
