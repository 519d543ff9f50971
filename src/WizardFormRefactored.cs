using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common.Controls;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Views.Wizard;

namespace DalnoVan
{
    /// <summary>
    /// The registration wizard's form: the active step's title, its "Views" panel, and Back,
    /// Next/Finish and Cancel, which go to the controller through the presenter.
    /// </summary>
    public class WizardFormRefactored : Form, IWizardMainView
    {
        private Panel headerPanel;
        private Label lblTitle;
        private PictureBox picWizard;
        private PaintPanel Views;
        private Panel buttonPanel;
        private Button btnBack;
        private Button btnNext;
        private Button btnCancel;
        private WizardMainViewPresenter presenter;

        public WizardFormRefactored()
        {
            InitializeComponent();
            Text = BAResources.Instance.Title;
            picWizard.Image = BAResources.Instance.GetWizardImage(BAResources.WizardImages.IntroductionWizard);
            btnBack.Text = ResourceStrings.GetString("RW_BACKBUTTON");
            btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            UpdateNavigation(WizardState.FirstStep);
        }

        private void InitializeComponent()
        {
            headerPanel = new Panel();
            lblTitle = new Label();
            picWizard = new PictureBox();
            Views = new PaintPanel();
            buttonPanel = new Panel();
            btnBack = new Button();
            btnNext = new Button();
            btnCancel = new Button();
            headerPanel.SuspendLayout();
            buttonPanel.SuspendLayout();
            SuspendLayout();

            picWizard.Dock = DockStyle.Left;
            picWizard.Size = new Size(64, 64);
            picWizard.SizeMode = PictureBoxSizeMode.Zoom;
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            lblTitle.Padding = new Padding(12, 0, 0, 0);
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            headerPanel.BackColor = Color.White;
            headerPanel.Dock = DockStyle.Top;
            headerPanel.Height = 64;
            headerPanel.Controls.Add(lblTitle);
            headerPanel.Controls.Add(picWizard);

            Views.Dock = DockStyle.Fill;
            Views.Name = "Views";

            btnBack.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBack.Bounds = new Rectangle(388, 12, 100, 25);
            btnBack.Click += delegate { presenter.OnBack(); };
            btnNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnNext.Bounds = new Rectangle(494, 12, 100, 25);
            btnNext.Click += delegate { presenter.OnNext(); };
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Bounds = new Rectangle(608, 12, 100, 25);
            btnCancel.Click += delegate { presenter.OnCancel(); };
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Size = new Size(720, 48);
            buttonPanel.Controls.Add(btnBack);
            buttonPanel.Controls.Add(btnNext);
            buttonPanel.Controls.Add(btnCancel);

            BackColor = SystemColors.Window;
            ClientSize = new Size(720, 560);
            ControlBox = false;
            Controls.Add(Views);
            Controls.Add(buttonPanel);
            Controls.Add(headerPanel);
            Font = new Font("Tahoma", 8.25F);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(620, 515);
            Name = "WizardFormRefactored";
            StartPosition = FormStartPosition.CenterScreen;
            headerPanel.ResumeLayout(false);
            buttonPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #region IWizardMainView Members

        public WizardMainViewPresenter Presenter
        {
            set
            {
                presenter = value;
                presenter.View = this;
            }
        }

        public void SetDialogResult(DialogResult result)
        {
            DialogResult = result;
        }

        public string InfoMessage
        {
            set { lblTitle.Text = value; }
        }

        public void UpdateNavigation(WizardState state)
        {
            btnBack.Enabled = state != WizardState.FirstStep;
            btnNext.Text = ResourceStrings.GetString(state == WizardState.LastStep ? "RW_FINISHBUTTON" : "RW_NEXTBUTTON");
        }

        #endregion
    }
}
