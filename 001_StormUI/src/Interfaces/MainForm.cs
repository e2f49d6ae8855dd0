/*
 * Builds one centered window whose single label lists the signed-in user, company, branch and app
 * version. Everything is read from ShareAPI.Instance once, in the constructor.
 */
using Storm.Base.BaseModules;
using System.Drawing;
using System.Windows.Forms;

namespace Storm.UI.Interfaces
{
    /// <summary>The main window: who is signed in, and the version.</summary>
    public class MainForm : Form
    {
        public MainForm()
        {
            var share = ShareAPI.Instance;
            Text = $"Storm.UI v{share.AppVersion}";
            ClientSize = new Size(640, 400);
            StartPosition = FormStartPosition.CenterScreen;
            // Null-conditional reads leave a part blank when User, Company or Branch is null.
            // Nothing here updates the text after the window is built.
            Controls.Add(new Label
            {
                Name = "lblSignedIn",
                Dock = DockStyle.Fill,
                Font = new Font("Khmer OS System", 11F),
                TextAlign = ContentAlignment.MiddleCenter,
                Text = $"អ្នកប្រើប្រាស់៖ {share.User?.FullName} ({share.User?.Name})\n"
                     + $"ក្រុមហ៊ុន៖ {share.Company?.Code} {share.Company?.Name}\n"
                     + $"សាខា៖ {share.Branch?.Code} {share.Branch?.Name}\n"
                     + $"កំណែ៖ v{share.AppVersion}",
            });
        }
    }
}
