/*
 * Turns a bound model object into a status icon. A status text of exactly "True" gives the OK icon
 * and "False" gives the error icon, both loaded as pack resources from the SqlUiControls assembly.
 * For a TreeViewModel the Status property decides. For a TransposeFunctionModel, the converter
 * parameter "TVF" or "Table" picks TVFStatus or TableStatus. Anything else gives null, and
 * ConvertBack throws NotImplementedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace OSIsoft.Sql.Ui
{
    public class BoolToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding passes the whole model, not a bool, so the converter branches on the
            // model's type and then reads that model's own status text.
            if (value is TreeViewModel)
            {
                TreeViewModel treeViewModel = value as TreeViewModel;

                if (treeViewModel != null)
                {
                    string status = treeViewModel.Status;

                    // Status is compared as an exact, case-sensitive string. For example, "true",
                    // an empty string or null matches neither branch and falls through to null.
                    if (status == "True")
                    {
                        BitmapImage imageSource = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/OK.ico"));
                        return imageSource;
                    }

                    if (status == "False")
                    {
                        BitmapImage imageSource = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/Error.ico"));
                        return imageSource;
                    }
                }
            }
            else
            {
                if (value is TransposeFunctionModel)
                {
                    TransposeFunctionModel model = value as TransposeFunctionModel;

                    if (model != null)
                    {
                        // The parameter is cast to string before comparing, so a null parameter
                        // matches neither "TVF" nor "Table" and gives no icon.
                        if ((string)parameter == "TVF")
                        {
                            string status = model.TVFStatus;

                            if (status == "True")
                            {
                                BitmapImage imageSource = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/OK.ico"));
                                return imageSource;
                            }

                            if (status == "False")
                            {
                                BitmapImage imageSource = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/Error.ico"));
                                return imageSource;
                            }
                        }
                        else if ((string)parameter == "Table")
                        {
                            // Same two-way mapping as the TVF branch, but driven by the table
                            // status of the same model, so one model can show two independent
                            // icons.
                            string status = model.TableStatus;

                            if (status == "True")
                            {
                                BitmapImage imageSource = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/OK.ico"));
                                return imageSource;
                            }

                            if (status == "False")
                            {
                                BitmapImage imageSource = new BitmapImage(new Uri("pack://application:,,,/OSIsoft.Sql.SqlUiControls;component//Resources/Error.ico"));
                                return imageSource;
                            }
                        }
                    }
                }

            }
            // Reached for null or unknown value types, an unmatched parameter, or any status other
            // than exactly "True" or "False". A null image source shows no icon.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
