/*
 * Builds, entirely in code, a dialog centred on the screen with a message and an OK button that
 * closes it. The dialog has a fixed border, no icon, and no minimize or maximize box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CYBERO
{
    /// <summary>Tells that a newer version of the add-in is out.</summary>
    public class upgradeFrm : Form
    {
        public upgradeFrm(TERibbon ribbon)
        {
            var message = new Label
            {
                Text = "A newer version of the Trading Economics add-in is available.\nPlease download and install it.",
                Font = new Font("Microsoft JhengHei", 9.75f),
                Location = new Point(12, 15),
                AutoSize = true
            };
            // An x of 141 places the 99-pixel button near the middle of the 384-pixel client
            // width, whose centre is at 142.5.
            var okBtn = new Button
            {
                Text = "OK",
                BackColor = Color.ForestGreen,
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Bold),
                Location = new Point(141, 70),
                Size = new Size(99, 31)
            };
            okBtn.Click += (s, e) => Close();
            Controls.Add(message);
            Controls.Add(okBtn);
            ClientSize = new Size(384, 115);
            // AutoSize uses the form's default GrowOnly mode, so the 384×115 client size is a
            // minimum. The form grows if the label needs more room but never shrinks below that
            // size.
            AutoSize = true;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Upgrade Available";
        }
    }
}
