/*
 * Picks an image resource from a string: a null or empty value gives the file icon, and any other
 * text gives the text image.
 */
using System;
using MvvmCross.Converters;

namespace SyraRix.ThinkIterateDeliver.Mobile.Droid.UIConverters
{
    public class AttachmentInteractionButtonImageConverter : MvxValueConverter<string, int>
    {
        #region implemented abstract members of MvxValueConverter

        protected override int Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ( string.IsNullOrEmpty(value) )
            {
                return Resource.Mipmap.icon_file;
            }

            return Resource.Mipmap.answer_graph_text_image;
        }

        #endregion
    }
}
