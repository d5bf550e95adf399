/*
 * Maps a small set of fixed color names to RGB colors for MvvmCross bindings, and falls back to
 * white for anything it does not recognise.
 */
using MvvmCross.Plugin.Color;
using System;
using System.Drawing;

namespace SolveRio.Converter
{
    public class StringToColorValueConverter : MvxColorValueConverter
    {

		private const string colorStringRed = "Red";
		private const string colorStringYellow = "Yellow";
		private const string colorStringGreen = "Green";
		private const string colorStringBlack = "Black";
		private const string colorStringWhite = "White";
		private const string colorStringLightGray = "LightGray";
		private const string colorStringAppcolor = "AppColor";

		/// <summary>
		/// Color.FromArgb with three arguments builds a fully opaque color (alpha 255) from red,
		/// green and blue components.
		/// </summary>
		private static readonly Color RedTextColor = Color.FromArgb(249, 62, 102);
		private static readonly Color YelloTextColor = Color.FromArgb(244, 188, 0);
		private static readonly Color GreenTextColor = Color.FromArgb(56, 181, 12);
		private static readonly Color BlackTextColor = Color.FromArgb(0, 0, 0);
		private static readonly Color WhiteTextColor = Color.FromArgb(255, 255, 255);
		private static readonly Color LightGrayTextColor = Color.FromArgb(229, 229, 229);
		private static readonly Color AppTextColor = Color.FromArgb(0, 137, 237);

		/// <summary>
		/// Matching is exact and case-sensitive because a C# string switch compares ordinally, so
		/// "red" or " Red" reach the default branch. The parameter and culture arguments are
		/// ignored.
		/// </summary>
		protected override Color Convert(object value, object parameter, System.Globalization.CultureInfo culture)
        {
            var colorString = value as string;

            // A null or non-string value fails the as cast, skips the switch and falls through to
            // the final white return.
            if (colorString != null)
            {
				switch (colorString)
				{
					case colorStringRed:
						
						return RedTextColor;

					case colorStringYellow:

						return YelloTextColor;

					case colorStringGreen:

						return GreenTextColor;

					case colorStringWhite:

						return WhiteTextColor;

					case colorStringLightGray:

						return LightGrayTextColor;

					case colorStringBlack:

						return BlackTextColor;

					case colorStringAppcolor:

						return AppTextColor;

					// An unrecognised name gets the same white that a null value gets, so a
					// misspelled name gives no sign of the mistake.
					default:

						return WhiteTextColor;
				}
				

            }

            return WhiteTextColor;
        }
    }
}
