/*
 * The page's settings dialog: edits the session's three settings; OK keeps them.
 */
using System;
using System.Windows.Forms;

namespace Obsalin
{
    /// <summary>
    /// Render must be called after construction and before the dialog is shown; the constructor
    /// only sizes and titles the form, so without Render it opens empty.
    /// </summary>
    public class FrmAdpostInternationalSetting : Form
    {
        private readonly AppSession Session;
        private readonly TextBox FilterUrls = new TextBox { Name = "FilterUrls" };
        private readonly TextBox PhoneFormat = new TextBox { Name = "PhoneFormat" };
        private readonly TextBox FilterPhoneInitial = new TextBox { Name = "FilterPhoneInitial" };

        /// <summary>
        /// True only after OK is clicked; closing the dialog any other way leaves it false and
        /// Session.Cfg unchanged.
        /// </summary>
        public bool IsOK { get; private set; }

        public FrmAdpostInternationalSetting(AppSession session)
        {
            Session = session;
            Text = "Other options";
            Width = 420;
            Height = 240;
            StartPosition = FormStartPosition.CenterParent;
        }

        public void Render()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            // The boxes show Session.Cfg as it stands at the moment Render runs.
            FilterUrls.Text = Session.Cfg.FilterUrls;
            PhoneFormat.Text = Session.Cfg.PhoneFormat;
            FilterPhoneInitial.Text = Session.Cfg.FilterPhoneInitial;
            foreach (var field in new[] { FilterUrls, PhoneFormat, FilterPhoneInitial })
            {
                field.Width = 380;
                // Each label shows its box's Name, the same name the tests use to find the box.
                panel.Controls.Add(new Label { Text = field.Name, AutoSize = true });
                panel.Controls.Add(field);
            }
            var ok = new Button { Name = "BtnOK", Text = "OK" };
            ok.Click += (s, e) =>
            {
                // Cfg is written only here, all three values together, before IsOK is set and the
                // form closes.
                Session.Cfg.FilterUrls = FilterUrls.Text;
                Session.Cfg.PhoneFormat = PhoneFormat.Text;
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;
                IsOK = true;
                Close();
            };
            panel.Controls.Add(ok);
            Controls.Add(panel);
            // Pressing Enter in any box runs this same OK handler.
            AcceptButton = ok;
        }
    }
}
