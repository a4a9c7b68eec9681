/*
 * Paints a tool strip's background as a vertical gradient by replacing any professional renderer
 * with a private ToolStripProfessionalRenderer. That renderer's background event fills the whole
 * strip, running from the colour table's gradient-begin colour to its gradient-end colour. The
 * swap happens at construction and again whenever the renderer changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace AFExplorer
{
    /// <summary>
    /// ToolStrip with a nice vertical gradient.
    /// </summary>
    internal class GradientToolStrip : ToolStrip
    {
        /// <summary>
        /// Created on the first swap and reused afterwards, so the background handler is attached
        /// only once.
        /// </summary>
        ToolStripProfessionalRenderer m_pr;

        /// <summary>
        /// Initializes a new instance of the GradientToolStrip class.
        /// </summary>
        public GradientToolStrip() :base()
        {
            this.Dock = System.Windows.Forms.DockStyle.Top;
            this.GripStyle = ToolStripGripStyle.Hidden;
            this.AutoSize = false;
            this.CanOverflow = false;
            SetRenderer();
        }

        /// <summary>
        /// Handles the OnRendererChanged event.
        /// </summary>
        protected override void  OnRendererChanged(EventArgs e)
        {
            base.OnRendererChanged(e);
            SetRenderer();
        }

        private void SetRenderer()
        {
            // Setting Renderer below raises OnRendererChanged and calls back here; comparing with
            // m_pr ends that loop, and non-professional renderers are left in place.
            if ( this.Renderer is System.Windows.Forms.ToolStripProfessionalRenderer &&
                this.Renderer != m_pr   
                )
            {
                if (m_pr == null)
                {
                    m_pr = new ToolStripProfessionalRenderer();
                    m_pr.RenderToolStripBackground += new ToolStripRenderEventHandler(Renderer_RenderToolStripBackground);
                }
                this.Renderer = m_pr;
            }
        }

        private void Renderer_RenderToolStripBackground(object sender, ToolStripRenderEventArgs e)
        {
            if (this.Renderer is System.Windows.Forms.ToolStripProfessionalRenderer)
            {
                ToolStripProfessionalRenderer pr = this.Renderer as ToolStripProfessionalRenderer;

                Color clBegin = pr.ColorTable.ToolStripGradientBegin;
                Color clEnd = pr.ColorTable.ToolStripGradientEnd;


                Rectangle r = new Rectangle(Point.Empty, e.ToolStrip.Size);

                // LinearGradientBrush rejects an empty rectangle, so a strip with no width or
                // height is not painted.
                if (r.Width > 0 && r.Height > 0)
                {
                    using (Brush br = new LinearGradientBrush(r, clBegin, clEnd, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(br, r);
                    }
                }
            }
        }
    }
}
