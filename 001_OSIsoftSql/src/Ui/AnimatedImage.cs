/*
 * Displays a GDI+ bitmap in a WPF Image and, between StartAnimate and StopAnimate, steps through
 * its frames. ImageAnimator raises OnFrameChanged on its own thread, and the handler queues work
 * on the UI dispatcher. That work advances the bitmap's frame and converts it into a new Source.
 * Setting AnimatedBitmap stops any animation and shows the bitmap's current frame without
 * restarting, so StartAnimate must be called again.
 */
using System;
using System.Drawing;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace OSIsoft.Sql.Ui
{
    /// <summary>
    /// An image that plays the frames of an animated bitmap (such as a GIF) while it animates.
    /// </summary>
    public class AnimatedImage : System.Windows.Controls.Image
    {
        private Bitmap animatedBitmap;

        public Bitmap AnimatedBitmap
        {
            get { return animatedBitmap; }
            set
            {
                // Stopping must come before the field changes, because StopAnimate unregisters the
                // handler from whichever bitmap the field holds at that moment.
                StopAnimate();
                animatedBitmap = value;
                ShowCurrentFrame();
            }
        }

        public bool IsAnimating { get; private set; }

        public void StartAnimate()
        {
            if (!IsAnimating && animatedBitmap != null)
            {
                ImageAnimator.Animate(animatedBitmap, OnFrameChanged);
                IsAnimating = true;
            }
        }

        public void StopAnimate()
        {
            if (IsAnimating)
            {
                ImageAnimator.StopAnimate(animatedBitmap, OnFrameChanged);
                IsAnimating = false;
            }
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A frame queued just before StopAnimate can still run afterwards; this check
                // drops it.
                if (IsAnimating)
                {
                    ImageAnimator.UpdateFrames(animatedBitmap);
                    ShowCurrentFrame();
                }
            }));
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        private void ShowCurrentFrame()
        {
            if (animatedBitmap == null)
            {
                Source = null;
                return;
            }
            // The image source copies the frame: the GDI bitmap made for it is freed at once.
            IntPtr hBitmap = animatedBitmap.GetHbitmap();
            try
            {
                Source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }
    }
}
