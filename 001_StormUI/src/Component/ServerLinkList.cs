using System;
using System.Drawing;
using System.Windows.Forms;

namespace Storm.Component
{
    /// <summary>One server link in the list: a click on the row chooses it, a click on its image raises RemoveClick.</summary>
    public class ServerLinkList : UserControl
    {
        private readonly Label lblServerName = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
        private readonly PictureBox picServerLink = new PictureBox { Dock = DockStyle.Right, Width = 28, SizeMode = PictureBoxSizeMode.CenterImage, Cursor = Cursors.Hand };

        public event EventHandler RemoveClick;

        public ServerLinkList()
        {
            Height = 32;
            Cursor = Cursors.Hand;
            Controls.Add(lblServerName);
            Controls.Add(picServerLink);
            lblServerName.Click += (sender, e) => OnClick(e);
            picServerLink.Click += (sender, e) => RemoveClick?.Invoke(this, e);
        }

        public string ServerNameLabel
        {
            get => lblServerName.Text;
            set => lblServerName.Text = value;
        }

        public Image ServerLinkImage
        {
            get => picServerLink.Image;
            set => picServerLink.Image = value;
        }

        /// <summary>Marks the row as the link in use.</summary>
        public void SelectedServerLink()
        {
            lblServerName.Font = new Font(Font, FontStyle.Bold);
            BackColor = SystemColors.GradientInactiveCaption;
        }
    }
}
