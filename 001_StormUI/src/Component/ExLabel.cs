using System.Drawing;
using System.Windows.Forms;

namespace Storm.Component
{
    /// <summary>A caption that can be marked as required with a red star after its text.</summary>
    public class ExLabel : Label
    {
        private const int StarWidth = 10;
        private bool required;

        public bool Required
        {
            get => required;
            set
            {
                required = value;
                Padding = new Padding(0, 0, value ? StarWidth : 0, 0);
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Required)
            {
                TextRenderer.DrawText(e.Graphics, "*", Font, new Point(Width - StarWidth, 0), Color.Red);
            }
        }
    }
}
