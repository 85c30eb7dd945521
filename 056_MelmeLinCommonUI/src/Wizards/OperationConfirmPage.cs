using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SYRERIX.WizardFramework;
using MelmeLin.CryptoCore;
using MelmeLin.Common.UI.Localization;
using MelmeLin.Common.UI.Wizards.Tokens;
using MelmeLin.Common.UI.HeavyTaskExecutors;

namespace MelmeLin.Common.UI.Wizards
{
    /// <summary>
    /// A set of <see cref="WizardConfirmationItem"/> items to be shows on wizard confirmation page
    /// </summary>
    public class WizardConfirmationItem
    {

        /// <summary>
        /// Creates <see cref="WizardConfirmationItem"/>
        /// </summary>
        /// <param name="key">Item string description i.e. "User"</param>
        /// <param name="value">Item string value</param>
        public WizardConfirmationItem(string key, string value)
        {
            // Color defaults to black when none is given, and Group stays null in the constructors
            // that take no group.
            Key = key;
            Value = value;
            Color = Color.Black;
        }

        /// <summary>
        /// Creates <see cref="WizardConfirmationItem"/>
        /// </summary>
        /// <param name="key">Item string description i.e. "User"</param>
        /// <param name="value">Item string value</param>
        /// <param name="group">item group string description i.e. "P2TR_Data"</param>
        public WizardConfirmationItem(string key, string value, string group)
        {
            Key = key;
            Value = value;
            Color = Color.Black;
            Group = group;
        }

        /// <summary>
        /// Creates <see cref="WizardConfirmationItem"/>
        /// </summary>
        /// <param name="key">Item string description i.e. "User"</param>
        /// <param name="value">Item string value</param>
        /// <param name="color">Item color i.e. "Green"</param>
        public WizardConfirmationItem(string key, string value, Color color)
        {
            Key = key;
            Value = value;
            Color = color;
        }

        /// <summary>
        /// Creates <see cref="WizardConfirmationItem"/>
        /// </summary>
        /// <param name="key">Item string description i.e. "User"</param>
        /// <param name="value">Item string value</param>
        /// <param name="color">Item color i.e. "Green"</param>
        /// <param name="group">Item group string description i.e. "P2TR_Data"</param>
        public WizardConfirmationItem(string key, string value, Color color, string group)
        {
            Key = key;
            Value = value;
            Color = color;
            Group = group;
        }

        /// <summary>
        /// Item string description i.e. "User"
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// Item string value
        /// </summary>
        public string Value { get; private set; }
        /// <summary>
        /// Item color
        /// </summary>
        public Color Color { get; private set; }
        /// <summary>
        /// Item group string description i.e. "P2TR_Data"
        /// </summary>
        public string Group { get; private set; }
    }

    /// <summary>
    /// Operation confirmation page. This page display information about the token in order to check if action is correct (personalization, policy change...)
    /// </summary>
    public partial class OperationConfirmPage : CustomPage
    {
        /// <summary>
        /// Operation confirmation page. This page display information about the token in order to check if action is correct (personalization, policy change...)
        /// </summary>
        public OperationConfirmPage()
        {
            InitializeComponent();
            labelHint.Text = Messages.OperationConfirmPage_ConfirmParameters;
        }

        /// <summary>
        /// Operation context access
        /// </summary>
        public TokenWizardContext WizardContext
        {
            get
            {
                // The hosting wizard must implement IWizard, otherwise the cast throws. The
                // context is read fresh on each access.
                IWizard wizard = (IWizard)Wizard;
                return wizard.TokenWizardContext;
            }
        }

        /// <summary>
        /// Called before showing the page.
        /// </summary>
        public override void OnActive()
        {
            try
            {
                // Runs inside the try so that failures in the base page are routed the same way as
                // failures while building the list.
                base.OnActive();

                // Title text
                labelDescription.Text = ((IWizard)Wizard).Metadata.ConfirmDescription;
                lblConfirmParams.Text = ((IWizard)Wizard).Metadata.ConfirmParameters;

                // Rows from an earlier activation are removed, so going back and forth does not
                // stack duplicate rows.
                tableLayoutPanel1.Controls.Clear();

                List<WizardConfirmationItem> values = ((IWizard)Wizard).GetComfirmationValues(WizardContext);

                for (int i = 0; i < values.Count; i++)
                {
                    // Item i becomes row i, with its key in column 0 and its value in column 1.
                    // Keys are cut to 30 characters and values to 45, while tooltips keep the full
                    // text.
                    string text = MelmeLin.Common.Helpers.TruncateString(values[i].Key, 30);

                    // key
                    Label lblName = new Label();
                    lblName.Text = text + ":";
                    lblName.AutoSize = true;
                    toolTip1.SetToolTip(lblName, values[i].Key);
                    tableLayoutPanel1.Controls.Add(lblName, 0, i);

                    // value
                    Label lbl = new Label();
                    lbl.AutoSize = true;
                    lbl.Text = MelmeLin.Common.Helpers.TruncateString(values[i].Value, 45);
                    lbl.ForeColor = values[i].Color;

                    toolTip1.SetToolTip(lbl, values[i].Value);

                    tableLayoutPanel1.Controls.Add(lbl, 1, i);
                }
            }
            catch (Exception ex)
            {
                // A failure here is recorded, and the wizard skips ahead instead of showing a
                // half-filled list, leaving the next page to report it.
                WizardContext.Exception = ex;
                Wizard.NextPage();
            }
        }

        /// <summary>
        /// Called when pressing next button
        /// </summary>
        /// <param name="NextIndex">Next page to open</param>
        public override void OnNext(ref int NextIndex)
        {
            // Handler errors are caught inside the task and stored in WizardContext.Exception
            // rather than thrown, so the following page decides how to report them. NextIndex is
            // left unchanged.
            new HeavyTaskExecutor(500, 10000, null, null, false)
                .RunSync(this,
                () =>
                {
                    try
                    {
                        // Execute
                        if (((IWizard)Wizard).Handler != null)
                            ((IWizard)Wizard).Handler.Execute(WizardContext);
                    }
                    catch (Exception ex)
                    {
                        WizardContext.Exception = ex;
                    }
                },
                () => { },
                () => { },
                ex => { });
        }
    }
}
