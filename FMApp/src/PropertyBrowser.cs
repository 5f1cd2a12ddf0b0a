/*
 * A dialog with a PropertyGrid and OK and Cancel buttons, used modally by the class menu to ask
 * for method arguments. When the given Dynamo has the named property, OnLoad restores the window
 * placement from that string through SettingsHelper, and OnFormClosed writes it back, so the
 * placement lasts between showings.
 */
using System;
using System.Windows.Forms;
using FMDynamo;
using SolvoTo;

namespace FMApp
{
    /// <summary>
    /// A form around a PropertyGrid with OK and Cancel; keeps its window settings in a string property of a Dynamo.
    /// </summary>
    public class PropertyBrowser : Form
    {
        /// <summary>The grid.</summary>
        public PropertyGrid propertyGrid;

        private readonly IStringHolder settings;

        /// <summary>Creates the browser; its window settings live in dynamo[prop].Value (none when either is null).</summary>
        public PropertyBrowser(Dynamo dynamo, string prop)
        {
            // Settings are kept only when the named property exists in the Dynamo.
            if (dynamo != null && prop != null && dynamo[prop] != null)
            {
                settings = new DynamoStringHolder(dynamo, prop);
            }
            propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
            // In a modal dialog, a button's DialogResult closes the form with that result;
            // AcceptButton and CancelButton map Enter and Escape to the buttons.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += ButtonClick;
            cancel.Click += ButtonClick;
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            // With right-to-left flow, Cancel, added first, sits at the right edge and OK sits to
            // its left.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(propertyGrid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(360, 420);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        private void ButtonClick(object sender, EventArgs e)
        {
            // A button's DialogResult does not close a modeless form, so it is closed here.
            if (!Modal)
            {
                Close();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (settings != null)
            {
                SettingsHelper.SettingsFromString(this, settings.Value);
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (settings != null)
            {
                settings.Value = SettingsHelper.SettingsToString(this);
            }
            base.OnFormClosed(e);
        }
    }
}
