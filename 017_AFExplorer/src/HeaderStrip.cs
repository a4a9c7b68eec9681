/*
 * The header bar over an area (viewer, navigator, palette): a tool strip painted as a vertical
 * gradient, tall with a large bold font for AreaHeaderStyle.Large and low with the normal font for
 * Small. It follows GradientToolStrip's renderer pattern.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AFExplorer
{
    internal partial class HeaderStrip : ToolStrip
    {
        /// <summary>
        /// The one renderer this strip builds and hooks for its gradient; SetRenderer compares the
        /// current renderer against it to tell its own assignment from someone else's.
        /// </summary>
        ToolStripProfessionalRenderer m_pr;
        AreaHeaderStyle m_headerStyle = AreaHeaderStyle.Large;

        public HeaderStrip() : base()
        {
            this.Dock = DockStyle.Top;
            this.GripStyle = ToolStripGripStyle.Hidden;
            // AutoSize is off so the fixed Height set in SetHeaderStyle is kept.
            this.AutoSize = false;
            SetRenderer();
            SetHeaderStyle();
        }

        public AreaHeaderStyle HeaderStyle
        {
            get { return m_headerStyle; }
            set
            {
                m_headerStyle = value;
                SetHeaderStyle();
            }
        }

        private void SetHeaderStyle()
        {
            bool large = m_headerStyle == AreaHeaderStyle.Large;
            // Large uses 12-point bold in the system default font family; Small uses the system
            // default size, regular.
            this.Font = new Font(SystemFonts.DefaultFont.FontFamily, large ? 12f : SystemFonts.DefaultFont.Size, large ? FontStyle.Bold : FontStyle.Regular);
            this.Height = large ? 28 : 22;
            Invalidate();
        }

        protected override void OnRendererChanged(EventArgs e)
        {
            base.OnRendererChanged(e);
            // When another professional renderer is assigned, SetRenderer puts m_pr back. That
            // assignment raises this event again, but Renderer is then m_pr and nothing changes,
            // which ends the recursion. Renderers of other kinds are left in place.
            SetRenderer();
        }

        private void SetRenderer()
        {
            if (this.Renderer is ToolStripProfessionalRenderer && this.Renderer != m_pr)
            {
                if (m_pr == null)
                {
                    // The renderer is created and hooked only while m_pr is null, so the
                    // background handler is attached once.
                    m_pr = new ToolStripProfessionalRenderer();
                    m_pr.RenderToolStripBackground += new ToolStripRenderEventHandler(Renderer_RenderToolStripBackground);
                }
                this.Renderer = m_pr;
            }
        }

        private void Renderer_RenderToolStripBackground(object sender, ToolStripRenderEventArgs e)
        {
            Rectangle r = new Rectangle(Point.Empty, e.ToolStrip.Size);
            // A gradient brush cannot be built on an empty rectangle, so a strip with zero width
            // or height paints nothing here.
            if (r.Width <= 0 || r.Height <= 0)
                return;
            ProfessionalColorTable colors = m_pr.ColorTable;
            // Large headers take the overflow button's middle-to-end gradient colours; Small ones
            // take the tool strip's own begin and end colours.
            Color begin = m_headerStyle == AreaHeaderStyle.Large ? colors.OverflowButtonGradientMiddle : colors.ToolStripGradientBegin;
            Color end = m_headerStyle == AreaHeaderStyle.Large ? colors.OverflowButtonGradientEnd : colors.ToolStripGradientEnd;
            using (Brush br = new LinearGradientBrush(r, begin, end, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(br, r);
            }
        }
    }
}
