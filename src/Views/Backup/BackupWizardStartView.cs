/*
 * First wizard page, built in code: a header with title and logo, an intro text panel and a bottom
 * bar with Cancel and Next. Cancel closes the wizard form. Next, whether clicked or called through
 * IWizardView.NextView, asks the Controller to move on and passes the controller state's data
 * unchanged. The IView members let the controller switch the page in and out: BeforeActivate and
 * Deactivated turn the text and button panels on and off, and Activated puts focus on Next, which
 * IsFocusOnNext then reports.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common.Controls;
using DalnoVan.Forms;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Backup
{
    /// <summary>
    /// The backup wizard's first step ("backup-start"): says what the wizard does. Next goes to
    /// the profiles step with the task the wizard holds (none when it starts).
    /// </summary>
    public class BackupWizardStartView : ScaledForm, IView, IWizardView
    {
        private readonly Button nextButton = new Button();
        private readonly Panel buttonPanel = new Panel();
        private readonly PaintPanel MainPanel = new PaintPanel();
        private readonly PaintPanel textPanel = new PaintPanel();

        public BackupWizardStartView()
        {
            ClientSize = new Size(711, 559);
            MainPanel.BackColor = Color.FromArgb(186, 211, 233);
            MainPanel.Font = new Font("Tahoma", 8.25F);
            MainPanel.Size = ClientSize;
            ControlBox = false;

            PictureBox logo = new PictureBox { Dock = DockStyle.Right, SizeMode = PictureBoxSizeMode.CenterImage, Image = BAResources.Instance.Get40pxLogo() };
            // The logo box is exactly as wide as its image, so the title fills the rest of the
            // header.
            logo.Width = logo.Image.Width;
            Label title = new Label { Dock = DockStyle.Fill, Font = new Font("Tahoma", 10F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft, Text = ResourceStrings.GetString("BACKUPWIZARDLABEL") };
            Panel header = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.GhostWhite, Padding = new Padding(8, 0, 0, 0) };
            header.Controls.Add(title);
            // WinForms docks controls in reverse order of adding, so the logo, added last, takes
            // the right edge first and the fill-docked title gets what is left.
            header.Controls.Add(logo);

            textPanel.Dock = DockStyle.Fill;
            textPanel.BackColor = Color.FromArgb(244, 247, 250);
            textPanel.Padding = new Padding(16);
            textPanel.Controls.Add(new Label { Dock = DockStyle.Fill, Text = ResourceStrings.GetString("BACKUPWIZARD_INTRO") });
            Image background = BAResources.Instance.GetWizardBackgroundImage();
            if (background != null)
            {
                textPanel.BackgroundImage = background;
            }

            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 32;
            // The number is the distance from the panel's right edge to the button's left edge. At
            // the panel's default width of 200, Cancel sits at x 105 and Next at x 10, so Next is
            // left of Cancel; the Right anchor keeps those distances once docking widens the
            // panel.
            AddButton(new Button(), "CANCELBUTTON", 95, (s, e) => Controller.WizardForm.Close());
            AddButton(nextButton, "RW_NEXTBUTTON", 190, (s, e) => NextView());

            // Same reverse order: buttonPanel and header, added after textPanel, take the bottom
            // and top first, and the fill-docked textPanel gets the middle.
            MainPanel.Controls.Add(textPanel);
            MainPanel.Controls.Add(header);
            MainPanel.Controls.Add(buttonPanel);
            Controls.Add(MainPanel);
        }

        private void AddButton(Button button, string textKey, int right, EventHandler click)
        {
            button.Text = ResourceStrings.GetString(textKey);
            button.Size = new Size(87, 23);
            button.Location = new Point(buttonPanel.Width - right, 4);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.FlatStyle = FlatStyle.System;
            button.Click += click;
            buttonPanel.Controls.Add(button);
        }

        private void NextView()
        {
            Controller.GoTo("backup-profiles", "initialization", Controller.State.Data);
        }

        void IWizardView.NextView()
        {
            NextView();
        }

        bool IWizardView.IsFocusOnNext()
        {
            return nextButton.Focused;
        }

        bool IView.CanActivate(bool onActivation)
        {
            return true;
        }

        void IView.BeforeActivate()
        {
            // Re-enabling the panels undoes Deactivated, so a page shown again takes input.
            textPanel.Enabled = buttonPanel.Enabled = true;
        }

        void IView.Activated()
        {
            // Focus on Next makes IsFocusOnNext true until the user moves focus elsewhere.
            nextButton.Focus();
        }

        bool IView.CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        void IView.Deactivated()
        {
            textPanel.Enabled = buttonPanel.Enabled = false;
        }
    }
}
