/*
 * Stand-in for the Sunny.UI control library, which no registry serves: each control is a thin
 * subclass of the WinForms control it looks like, with only the members this tool calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Sunny.UI
{
    public enum UIStyle { Green, Orange }

    public class BaseConfig<T> where T : BaseConfig<T>, new()
    {
        public static T Current { get; } = new T();
    }

    public class UIPage : Form
    {
        /// <summary>
        /// In this stub, style and showMask are ignored and a plain Yes/No MessageBox is shown,
        /// where Sunny.UI shows its own styled dialog.
        /// </summary>
        public bool ShowAskDialog(string title, string message, UIStyle style, bool showMask) =>
            MessageBox.Show(this, message, title, MessageBoxButtons.YesNo) == DialogResult.Yes;

        public void ShowWarningDialog(string message, bool showMask)
        {
            MessageBox.Show(this, message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    public static class UIMessageTip
    {
        /// <summary>
        /// This stub ignores location and centres the tip on screen.
        /// </summary>
        public static void ShowOk(string text, int delay = 1000, Form owner = null, Point? location = null, bool topMost = false)
        {
            var tip = new Form { Text = text, Width = 360, Height = 80, FormBorderStyle = FormBorderStyle.FixedToolWindow, TopMost = topMost, StartPosition = FormStartPosition.CenterScreen };
            tip.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill });
            var timer = new Timer { Interval = delay > 0 ? delay : 1000 };
            timer.Tick += (s, e) => { timer.Dispose(); tip.Close(); };
            tip.Show(owner);
            timer.Start();
        }
    }

    public class UIButton : Button
    {
        public void ShowContextMenuStrip(ContextMenuStrip menu, int x, int y) => menu.Show(this, x, y);
    }

    public class UISymbolButton : UIButton { }
    public class UICheckBox : CheckBox { }
    public class UILabel : Label { }
    public class UITextBox : TextBox { }
    public class UIComboBox : ComboBox { }
    public class UISplitContainer : SplitContainer { }
    public class UITabControl : TabControl { }
    public class UIProcessBar : ProgressBar { }
    public class UIContextMenuStrip : ContextMenuStrip { }

    public class UIProgressIndicator : ProgressBar
    {
        public UIProgressIndicator() { Style = ProgressBarStyle.Marquee; }
    }

    public class UIIntegerUpDown : NumericUpDown
    {
        public new int Value { get => (int)base.Value; set => base.Value = value; }
    }

    /// <summary>A checkable tree; its Text is the checked nodes' texts.</summary>
    public class UIComboTreeView : TreeView
    {
        public UIComboTreeView() { CheckBoxes = true; }

        public override string Text
        {
            get => string.Join("; ", Checked(Nodes).Select(n => n.Text));
            set { }
        }

        private static IEnumerable<TreeNode> Checked(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => (n.Checked ? new[] { n } : new TreeNode[0]).Concat(Checked(n.Nodes)));
    }
}
