// Stand-in for the MvvmCross Color plugin: MvxColorValueConverter, a value converter yielding System.Drawing.Color.
using System;
using System.Globalization;

namespace MvvmCross.Plugin.Color
{
    public abstract class MvxColorValueConverter
    {
        protected abstract System.Drawing.Color Convert(object value, object parameter, CultureInfo culture);

        /// <summary>The binding entry point; the target type is not needed to pick the colour.</summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value, parameter, culture);
    }
}
