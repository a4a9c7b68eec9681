/*
 * Image control that greys itself out when disabled. The static constructor hooks IsEnabled
 * changes for this type. On disable, the callback reloads the source from its string form,
 * converts it to 32-bit float greyscale, keeps the colour bitmap as an opacity mask so transparent
 * areas stay transparent, and dims to 0.7. On enable it unwraps the converted bitmap and restores
 * full opacity.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OSIsoft.Sql
{
    public class AutoGreyableImage : Image
    {
        static AutoGreyableImage()
        {
            // The default stays true, so a freshly created image is shown in colour until it is
            // disabled.
            UIElement.IsEnabledProperty.OverrideMetadata(typeof(AutoGreyableImage), new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnAutoGreyScaleImageIsEnabledPropertyChanged)));            
        }
       
        private static void OnAutoGreyScaleImageIsEnabledPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            AutoGreyableImage image = source as AutoGreyableImage;
            bool isEnabled = Convert.ToBoolean(args.NewValue);

            if (image != null)
            {
                if(!isEnabled)
                {
                    if (image.Source == null)
                        return;
                    // The source is rebuilt from its string form, so it must be an image that can
                    // be loaded again from a URI.
                    BitmapImage bitmapImage = new BitmapImage(new Uri(image.Source.ToString()));
                    image.Source = new FormatConvertedBitmap(bitmapImage, PixelFormats.Gray32Float, null, 0);
                    image.OpacityMask = new ImageBrush(bitmapImage);
                    image.Opacity = 0.7;
                }
                else
                {
                    // Only a FormatConvertedBitmap is unwrapped, back to the bitmap loaded on
                    // disable; any other source is left as is.
                    FormatConvertedBitmap convertedBitmap = image.Source as FormatConvertedBitmap;
                    if (convertedBitmap != null)
                        image.Source = convertedBitmap.Source;
                    image.OpacityMask = null;
                    image.Opacity = 1;
                }
            }
        }      
    }
}
