/*
 * Builds the shared frame of a restore wizard step in code: a header with the title and logo, a
 * Page panel for the step's own controls, and a bottom bar with Back, Next and Cancel. Derived
 * steps fill Page, implement NextView, and may override GoBack, BeforeActivate and Activated. The
 * explicit IView and IWizardView members forward to these methods. A step never refuses activation
 * or deactivation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common.Controls;
using DalnoVan.Forms;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Restore
{
    /// <summary>
    /// The frame the restore wizard's start, data and filter steps share, laid out as the rules
    /// step: a header with the step's title and the logo, the step's page, and Back, Next (or
    /// Finish) and Cancel. Cancel closes the wizard, so nothing is restored.
    /// </summary>
    public abstract class RestoreWizardStepView : ScaledForm, IView, IWizardView
    {
        /// <summary>What the wizard form shows (Controller.ContentOf).</summary>
        protected readonly PaintPanel MainPanel = new PaintPanel();
        /// <summary>
        /// Derived steps add their controls here; it fills the space between the header and the
        /// buttons.
        /// </summary>
        protected readonly PaintPanel Page = new PaintPanel();
        protected readonly Button BackButton = new Button();
        protected readonly Button NextButton = new Button();
        private readonly Panel buttonPanel = new Panel();

        protected RestoreWizardStepView(string title, string nextText)
        {
            ClientSize = new Size(854, 559);
            ControlBox = false;
            MainPanel.Dock = DockStyle.Fill;
            MainPanel.BackColor = Color.FromArgb(186, 211, 233);
            MainPanel.Font = new Font("Tahoma", 8.25F);

            PictureBox logo = new PictureBox { Dock = DockStyle.Right, SizeMode = PictureBoxSizeMode.CenterImage, Image = BAResources.Instance.Get40pxLogo() };
            // The logo column is exactly as wide as the image, so Get40pxLogo must return an image
            // or this line throws.
            logo.Width = logo.Image.Width;
            Panel header = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.FromArgb(244, 247, 250), Padding = new Padding(8, 0, 0, 0) };
            header.Controls.Add(new Label { Dock = DockStyle.Fill, Font = new Font("Tahoma", 10F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft, Text = title });
            header.Controls.Add(logo);

            Page.Dock = DockStyle.Fill;
            Page.BackColor = Color.FromArgb(244, 247, 250);
            Page.Padding = new Padding(5);
            Image background = BAResources.Instance.GetWizardBackgroundImage();
            // Without a wizard background image the page keeps its plain color.
            if (background != null)
            {
                Page.BackgroundImage = background;
            }

            buttonPanel.Dock = DockStyle.Bottom;
            // Set before the buttons are placed, because AddButton positions them from this width.
            buttonPanel.Size = new Size(854, 32);
            // Each number is a button's right offset from the panel edge. With a width of 854 and
            // buttons 87 wide, Cancel starts at 758, Next at 662 and Back at 566, leaving 9-pixel
            // gaps.
            AddButton(new Button(), ResourceStrings.GetString("CANCELBUTTON"), 96, delegate { Controller.WizardForm.Close(); });
            // The delegates call the virtual methods at click time, so derived overrides apply
            // even though the handlers are built in the base constructor.
            AddButton(NextButton, nextText, 192, delegate { NextView(); });
            AddButton(BackButton, ResourceStrings.GetString("RW_BACKBUTTON"), 288, delegate { GoBack(); });

            // Docking is laid out from the last-added control back, so the button bar and header
            // take their edges first and Page fills what remains.
            MainPanel.Controls.Add(Page);
            MainPanel.Controls.Add(header);
            MainPanel.Controls.Add(buttonPanel);
            Controls.Add(MainPanel);
        }

        private void AddButton(Button button, string text, int right, EventHandler click)
        {
            button.Text = text;
            button.Size = new Size(87, 23);
            button.Location = new Point(buttonPanel.Width - right, 4);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.FlatStyle = FlatStyle.System;
            button.Click += click;
            buttonPanel.Controls.Add(button);
        }

        protected abstract void NextView();

        protected virtual void GoBack()
        {
        }

        /// <summary>Called before the step is shown, with the wizard's task in Controller.State.Data.</summary>
        protected virtual void BeforeActivate()
        {
        }

        /// <summary>Called once the step is shown in the wizard form.</summary>
        protected virtual void Activated()
        {
            // Puts the focus on Next, so IsFocusOnNext is true right after the step is shown.
            NextButton.Focus();
        }

        void IWizardView.NextView()
        {
            NextView();
        }

        bool IWizardView.IsFocusOnNext()
        {
            return NextButton.Focused;
        }

        bool IView.CanActivate(bool onActivation)
        {
            return true;
        }

        void IView.BeforeActivate()
        {
            BeforeActivate();
        }

        void IView.Activated()
        {
            Activated();
        }

        bool IView.CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        void IView.Deactivated()
        {
        }
    }
}
