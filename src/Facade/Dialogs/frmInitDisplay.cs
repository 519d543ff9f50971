/*
 * A topmost white startup form with no control box; the picture box and label are public, so the
 * caller sets the logo and status text directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DalnoVan.Facade.Dialogs
{
    /// <summary>
    /// The small window shown while the client starts: the logo and a line of text.
    /// </summary>
    public class frmInitDisplay : Form
    {
        public PictureBox picBackImage;
        public Label txtDisplayInfo;

        public frmInitDisplay()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.picBackImage = new PictureBox();
            this.txtDisplayInfo = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.picBackImage)).BeginInit();
            this.SuspendLayout();
            // 
            // picBackImage
            // 
            this.picBackImage.Location = new Point(10, 10);
            this.picBackImage.Name = "picBackImage";
            this.picBackImage.Size = new Size(60, 50);
            this.picBackImage.SizeMode = PictureBoxSizeMode.CenterImage;
            this.picBackImage.TabIndex = 0;
            this.picBackImage.TabStop = false;
            // 
            // txtDisplayInfo
            // 
            this.txtDisplayInfo.Location = new Point(78, 10);
            this.txtDisplayInfo.Name = "txtDisplayInfo";
            this.txtDisplayInfo.Size = new Size(210, 50);
            this.txtDisplayInfo.TabIndex = 1;
            this.txtDisplayInfo.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // frmInitDisplay
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(298, 70);
            this.ControlBox = false;
            this.Controls.Add(this.picBackImage);
            this.Controls.Add(this.txtDisplayInfo);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "frmInitDisplay";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.picBackImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
