/*
 * Lists the saved server links as rows in a scrolling panel and lets the user switch to one,
 * delete one or add a new one. Read rebuilds the panel from Settings.Default.SERVER_LINK_USER,
 * creating that object if it is null, and puts a thin separator label after each row. Clicking a
 * row that is not the current link stores its name in USER_SERVER_LINK, saves and restarts the
 * application. Clicking the current row closes the dialog with Cancel. New links come from
 * ServerLinkSetupDialog, which writes them to the settings itself.
 */
using Storm.Base.Helpers;
using Storm.Component;
using Storm.UI.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Storm.UI.Interfaces
{
    public class ServerLinkConfiguraitonDialog : ExDialog
    {
        private IContainer components = null;
        private Panel panel1;
        private Label lblServerLinkList;
        private LinkLabel btnAdd;
        private Panel pnServerLink;
        private Label lblMsgServerLinkNotFound;
        public GeneralProcess Flag { get; set; }

        public ServerLinkConfiguraitonDialog(GeneralProcess flag)
        {
            InitializeComponent();
            Flag = flag;
            Text = Storm.Domain.Resources.ServerConfiguration;
            Read();
        }

        /// <summary>
        /// Clears the panel before adding rows, so calling Read again after an add shows each link
        /// once instead of appending duplicates.
        /// </summary>
        public void Read()
        {
            pnServerLink.Controls.Clear();
            // Creates the container on first use, so the reads of ServerLinkSettings below have an
            // object to work on.
            Settings.Default.SERVER_LINK_USER = Settings.Default.SERVER_LINK_USER ?? new ServerLinkConfigurationSetting();
            var setting = Settings.Default.SERVER_LINK_USER.ServerLinkSettings;
            if (setting.Items.Any()) {
                foreach (var item in setting.Items) {
                    var link = new ServerLinkList
                    {
                        Dock = DockStyle.Top,
                        ServerNameLabel = item.Name,
                        ServerLinkImage = Resources.img_recycle_bin,
                    };
                    // Only the height is set, but Dock Top stretches the label across the panel,
                    // so it draws as a 2-pixel divider under the row.
                    var line = new Label()
                    {
                        AutoSize = false,
                        Size = new Size()
                        {
                            Height = 2,
                        },
                        Text = string.Empty,
                        Dock = DockStyle.Top,
                    };
                    // Each foreach iteration has its own item variable, so every row's handler
                    // acts on its own link name. Restarting is how a newly chosen link takes
                    // effect.
                    link.Click += (btn, args) => {
                        if (item.Name == Settings.Default.USER_SERVER_LINK) {
                            DialogResult = DialogResult.Cancel;
                            return;
                        }
                        Settings.Default.USER_SERVER_LINK = item.Name;
                        Settings.Default.Save();
                        Application.Restart();
                    };
                    // The active link gets the tick image and no remove handler, so it cannot be
                    // deleted from this list.
                    if (item.Name == Settings.Default.USER_SERVER_LINK) {
                        link.ServerLinkImage = Resources.imgServerLinkTick;
                        link.SelectedServerLink();
                    }
                    else {
                        // Removal matches the stored entry by name, drops it from the settings,
                        // then saves and reloads. It also removes both the row and its separator
                        // so no stray divider is left.
                        link.RemoveClick += (btn, args) => {
                            pnServerLink.Controls.Remove(link);
                            pnServerLink.Controls.Remove(line);
                            var selectedItem = Settings.Default.SERVER_LINK_USER.ServerLinkSettings.Items.FirstOrDefault(x => x.Name == item.Name);
                            Settings.Default.SERVER_LINK_USER.ServerLinkSettings.Items.Remove(selectedItem);
                            Settings.Default.Save();
                            Settings.Default.Reload();
                            lblMsgServerLinkNotFound.Visible = !setting.Items.Any();
                        };
                    }

                    pnServerLink.Controls.Add(link);
                    pnServerLink.Controls.Add(line);
                }
            }
            // Also runs when the loop was skipped, so an empty list shows the "not found" label.
            lblMsgServerLinkNotFound.Visible = !setting.Items.Any();
        }

        private void BtnAdd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The using declaration disposes the setup dialog when this handler ends.
            using var dialog = new ServerLinkSetupDialog(GeneralProcess.Add, new ServerLinkSetting());
            if (dialog.ShowDialog() == DialogResult.OK) {
                Settings.Default.SERVER_LINK_USER = Settings.Default.SERVER_LINK_USER ?? new ServerLinkConfigurationSetting();
                // A count of 1 means the link just added is the only one. It becomes the active
                // link right away and the application restarts to use it.
                if (Settings.Default.SERVER_LINK_USER.ServerLinkSettings.Items.Count == 1) {
                    var item = dialog.Model;
                    Settings.Default.USER_SERVER_LINK = item.Name;
                    Settings.Default.Save();
                    Application.Restart();
                }
                // With other links already present, the list is rebuilt to show the new row next
                // to them.
                Read();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAdd = new System.Windows.Forms.LinkLabel();
            this.lblServerLinkList = new System.Windows.Forms.Label();
            this.pnServerLink = new System.Windows.Forms.Panel();
            this.lblMsgServerLinkNotFound = new System.Windows.Forms.Label();
            this.container.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // container
            // 
            this.container.Controls.Add(this.lblMsgServerLinkNotFound);
            this.container.Controls.Add(this.panel1);
            this.container.Controls.Add(this.pnServerLink);
            this.container.Size = new System.Drawing.Size(342, 208);
            this.container.Text = "container";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAdd);
            this.panel1.Controls.Add(this.lblServerLinkList);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(340, 27);
            this.panel1.TabIndex = 48;
            // 
            // btnAdd
            // 
            this.btnAdd.AutoSize = true;
            this.btnAdd.Location = new System.Drawing.Point(284, 4);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(37, 19);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.TabStop = true;
            this.btnAdd.Text = "បន្ថែម";
            this.btnAdd.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BtnAdd_LinkClicked);
            // 
            // lblServerLinkList
            // 
            this.lblServerLinkList.Image = global::Storm.UI.Properties.Resources.imgServerLink;
            this.lblServerLinkList.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblServerLinkList.Location = new System.Drawing.Point(16, 4);
            this.lblServerLinkList.Name = "lblServerLinkList";
            this.lblServerLinkList.Size = new System.Drawing.Size(97, 19);
            this.lblServerLinkList.TabIndex = 0;
            this.lblServerLinkList.Text = "តារាងបណ្ដាញ";
            this.lblServerLinkList.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // pnServerLink
            // 
            this.pnServerLink.AutoScroll = true;
            this.pnServerLink.Location = new System.Drawing.Point(21, 32);
            this.pnServerLink.Name = "pnServerLink";
            this.pnServerLink.Size = new System.Drawing.Size(301, 169);
            this.pnServerLink.TabIndex = 49;
            // 
            // lblMsgServerLinkNotFound
            // 
            this.lblMsgServerLinkNotFound.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.lblMsgServerLinkNotFound.Location = new System.Drawing.Point(22, 61);
            this.lblMsgServerLinkNotFound.Name = "lblMsgServerLinkNotFound";
            this.lblMsgServerLinkNotFound.Size = new System.Drawing.Size(301, 24);
            this.lblMsgServerLinkNotFound.TabIndex = 0;
            this.lblMsgServerLinkNotFound.Text = "មិនមានទិន្នន័យតំណរភ្ជាប់";
            this.lblMsgServerLinkNotFound.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ServerLinkConfiguraitonDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(342, 229);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.MaximizeBox = false;
            this.Name = "ServerLinkConfiguraitonDialog";
            this.Text = "ServerLinkConfiguraiton";
            this.container.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
