/*
 * A group box of four radio buttons that maps to an OverWriteStatus value, the action taken when a
 * file already exists. The designer layout is built first, then every caption is replaced from the
 * language resources. Rule reads the checked button or checks one.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using DalnoVan.Entities.Settings;
using DalnoVan.Common;
using DalnoVan.Plugins.MAPI;

namespace DalnoVan.Common.Controls
{
    public class OverwriteRuleControl : UserControl
    {
        private IContainer components;
        private System.Windows.Forms.GroupBox gbOverwriteRule;
        private RadioButton rbSkip;
        private RadioButton rbRename;
        private RadioButton rbAsk;
        private RadioButton rbOverwrite;

        public OverwriteRuleControl()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the buttons exist only from then on and
            // their designer captions are overwritten here.
            Localize();
        }

        private void Localize()
        {
            gbOverwriteRule.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("EXISTFILEACTION");
            rbSkip.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("SKIP");
            rbRename.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("RENAME");
            rbOverwrite.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("OVERWRITE");
            rbAsk.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("ASKFORACTION");
        }

        public OverWriteStatus Rule
        {
            // Buttons are tested in the order Skip, Rename, Overwrite, Ask. The designer checks
            // Ask, so a fresh control reports Ask.
            get
            {
                if (rbSkip.Checked)
                    return OverWriteStatus.Skip;
                if (rbRename.Checked)
                    return OverWriteStatus.Rename;
                if (rbOverwrite.Checked)
                    return OverWriteStatus.Overwrite;
                if (rbAsk.Checked)
                    return OverWriteStatus.Ask;

                // Reached only when no button is checked, for example after code has unchecked
                // them all.
                throw new Exception("Duplicate Files not specified");
            }

            set
            {
                // Checking one button clears the others, as radio buttons in the same group box
                // do. Values outside the four cases throw.
                switch (value)
                {
                    case OverWriteStatus.Skip:
                        rbSkip.Checked = true;
                        break;
                    case OverWriteStatus.Rename:
                        rbRename.Checked = true;
                        break;
                    case OverWriteStatus.Overwrite:
                        rbOverwrite.Checked = true;
                        break;
                    case OverWriteStatus.Ask:
                        rbAsk.Checked = true;
                        break;
                    default:
                        throw new Exception("Wrong Rule value");
                }
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gbOverwriteRule = new System.Windows.Forms.GroupBox();
            this.rbSkip = new System.Windows.Forms.RadioButton();
            this.rbRename = new System.Windows.Forms.RadioButton();
            this.rbAsk = new System.Windows.Forms.RadioButton();
            this.rbOverwrite = new System.Windows.Forms.RadioButton();
            this.gbOverwriteRule.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbOverwriteRule
            // 
            this.gbOverwriteRule.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOverwriteRule.Controls.Add(this.rbSkip);
            this.gbOverwriteRule.Controls.Add(this.rbRename);
            this.gbOverwriteRule.Controls.Add(this.rbAsk);
            this.gbOverwriteRule.Controls.Add(this.rbOverwrite);
            this.gbOverwriteRule.Location = new System.Drawing.Point(2, 0);
            this.gbOverwriteRule.Name = "gbOverwriteRule";
            this.gbOverwriteRule.Size = new System.Drawing.Size(129, 121);
            this.gbOverwriteRule.TabIndex = 19;
            this.gbOverwriteRule.TabStop = false;
            this.gbOverwriteRule.Text = "Duplicate Files";
            // 
            // rbSkip
            // 
            this.rbSkip.AutoSize = true;
            this.rbSkip.Location = new System.Drawing.Point(14, 69);
            this.rbSkip.Name = "rbSkip";
            this.rbSkip.Size = new System.Drawing.Size(46, 17);
            this.rbSkip.TabIndex = 4;
            this.rbSkip.Text = "Skip";
            this.rbSkip.UseVisualStyleBackColor = true;
            // 
            // rbRename
            // 
            this.rbRename.AutoSize = true;
            this.rbRename.Location = new System.Drawing.Point(14, 46);
            this.rbRename.Name = "rbRename";
            this.rbRename.Size = new System.Drawing.Size(85, 17);
            this.rbRename.TabIndex = 3;
            this.rbRename.Text = "Auto rename";
            this.rbRename.UseVisualStyleBackColor = true;
            // 
            // rbAsk
            // 
            this.rbAsk.AutoSize = true;
            this.rbAsk.Checked = true;
            this.rbAsk.Location = new System.Drawing.Point(14, 92);
            this.rbAsk.Name = "rbAsk";
            this.rbAsk.Size = new System.Drawing.Size(60, 17);
            this.rbAsk.TabIndex = 2;
            this.rbAsk.TabStop = true;
            this.rbAsk.Text = "Ask me";
            this.rbAsk.UseVisualStyleBackColor = true;
            // 
            // rbOverwrite
            // 
            this.rbOverwrite.AutoSize = true;
            this.rbOverwrite.Location = new System.Drawing.Point(14, 23);
            this.rbOverwrite.Name = "rbOverwrite";
            this.rbOverwrite.Size = new System.Drawing.Size(70, 17);
            this.rbOverwrite.TabIndex = 1;
            this.rbOverwrite.Text = "Overwrite";
            this.rbOverwrite.UseVisualStyleBackColor = true;
            // 
            // OverWriteRuleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbOverwriteRule);
            this.Name = "OverwriteRuleControl";
            this.Size = new System.Drawing.Size(135, 124);
            this.gbOverwriteRule.ResumeLayout(false);
            this.gbOverwriteRule.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
