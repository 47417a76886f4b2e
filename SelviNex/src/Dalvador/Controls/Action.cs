using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dalvador.Controls
{
    /// <summary>
    /// A command shared by menu items and toolbar buttons. Its Text, Image,
    /// ImageTransparentColor, Enabled and Checked are pushed to every linked item, and a click
    /// on a linked item raises Execute with that item as sender.
    /// </summary>
    [ToolboxItem(false)]
    [DefaultEvent("Execute")]
    public class Action : Component
    {
        private string FText;
        private Image FImage;
        private Color FImageTransparentColor = Color.Empty;
        private bool FEnabled = true;
        private bool FChecked;
        private ActionListProvider FProvider;
        // Items linked through ActionListProvider.SetAction.
        private readonly List<ToolStripItem> FItems = new List<ToolStripItem>();

        /// <summary>
        /// Raised when a linked item is clicked; the sender is the clicked item.
        /// </summary>
        public event EventHandler Execute;

        [Localizable(true)]
        public string Text
        {
            get { return FText; }
            set
            {
                FText = value;
                ApplyToItems(item => item.Text = value);
            }
        }

        [Localizable(true)]
        public Image Image
        {
            get { return FImage; }
            set
            {
                FImage = value;
                ApplyToItems(item => item.Image = value);
            }
        }

        public Color ImageTransparentColor
        {
            get { return FImageTransparentColor; }
            set
            {
                FImageTransparentColor = value;
                ApplyToItems(item => item.ImageTransparentColor = value);
            }
        }

        [DefaultValue(true)]
        public bool Enabled
        {
            get { return FEnabled; }
            set
            {
                FEnabled = value;
                ApplyToItems(item => item.Enabled = value);
            }
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return FChecked; }
            set
            {
                FChecked = value;
                ApplyToItems(item => SetChecked(item, value));
            }
        }

        internal ActionListProvider Provider
        {
            get { return FProvider; }
            set { FProvider = value; }
        }

        /// <summary>
        /// Links an item: it takes over the action's current state.
        /// </summary>
        internal void AddItem(ToolStripItem item)
        {
            FItems.Add(item);
            if (FText != null)
            {
                item.Text = FText;
            }
            if (FImage != null)
            {
                item.Image = FImage;
                item.ImageTransparentColor = FImageTransparentColor;
            }
            item.Enabled = FEnabled;
            SetChecked(item, FChecked);
        }

        internal void RemoveItem(ToolStripItem item)
        {
            FItems.Remove(item);
        }

        /// <summary>
        /// Passes a changed property on to every linked item.
        /// </summary>
        private void ApplyToItems(System.Action<ToolStripItem> apply)
        {
            foreach (ToolStripItem item in FItems)
            {
                apply(item);
            }
        }

        internal void DoExecute(object sender)
        {
            if (Execute != null)
            {
                Execute(sender, EventArgs.Empty);
            }
        }

        // Only buttons and menu items can show a check mark.
        private static void SetChecked(ToolStripItem item, bool value)
        {
            if (item is ToolStripButton)
            {
                ((ToolStripButton)item).Checked = value;
            }
            else if (item is ToolStripMenuItem)
            {
                ((ToolStripMenuItem)item).Checked = value;
            }
        }
    }
}
