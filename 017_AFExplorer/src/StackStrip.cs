/*
 * The navigator's vertical button strip. Its buttons act as one group: checking one unchecks the
 * others, and the checked one cannot be unchecked to leave none, unless IgnoreNoCheckedItems is set
 * while the caller switches buttons. Every item gets the same height, ItemHeight, and a line is
 * drawn along the bottom while DisplayTheBottomLine is set (the overflow strip shows below it).
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AFExplorer
{
    internal partial class StackStrip : ToolStrip
    {
        const int kItemPadding = 10;
        bool m_switching;

        public StackStrip() : base()
        {
            this.GripStyle = ToolStripGripStyle.Hidden;
            this.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.CanOverflow = false;
            this.AutoSize = false;
        }

        public bool IgnoreNoCheckedItems { get; set; }

        public bool DisplayTheBottomLine { get; set; }

        public ToolStripButton CheckedButton
        {
            get
            {
                foreach (ToolStripItem item in this.Items)
                {
                    ToolStripButton button = item as ToolStripButton;
                    if (button != null && button.Checked)
                        return button;
                }
                return null;
            }
        }

        /// <summary>The height of every item: the font's line with padding, at least the image's height.</summary>
        public int ItemHeight
        {
            get { return Math.Max(this.Font.Height, this.ImageScalingSize.Height) + kItemPadding; }
        }

        protected override void OnItemAdded(ToolStripItemEventArgs e)
        {
            e.Item.AutoSize = false;
            e.Item.Size = new Size(this.Width, this.ItemHeight);
            e.Item.ImageAlign = ContentAlignment.MiddleLeft;
            e.Item.TextAlign = ContentAlignment.MiddleLeft;
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null)
                button.CheckedChanged += new EventHandler(OnButtonCheckedChanged);
            base.OnItemAdded(e);
        }

        protected override void OnItemRemoved(ToolStripItemEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            if (button != null)
                button.CheckedChanged -= new EventHandler(OnButtonCheckedChanged);
            base.OnItemRemoved(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            foreach (ToolStripItem item in this.Items)
                item.Size = new Size(this.Width, this.ItemHeight);
        }

        void OnButtonCheckedChanged(object sender, EventArgs e)
        {
            ToolStripButton button = (ToolStripButton)sender;
            if (m_switching)
                return;
            if (button.Checked)
            {
                try
                {
                    m_switching = true;
                    foreach (ToolStripItem item in this.Items)
                    {
                        ToolStripButton other = item as ToolStripButton;
                        if (other != null && other != button && other.Checked)
                            other.Checked = false;
                    }
                }
                finally
                {
                    m_switching = false;
                }
            }
            else if (!this.IgnoreNoCheckedItems && this.CheckedButton == null)
            {
                button.Checked = true;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.DisplayTheBottomLine)
            {
                using (Pen pen = new Pen(ProfessionalColors.SeparatorDark))
                {
                    e.Graphics.DrawLine(pen, 0, this.Height - 1, this.Width, this.Height - 1);
                }
            }
        }
    }
}
