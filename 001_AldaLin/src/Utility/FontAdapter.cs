/*
 * Markup extension that returns its FontSize plus a step chosen by App.ScreenWidth: below 350
 * unchanged, 350–479 adds 1, 480–719 adds 2, and 720 or more adds 3.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Utility{

	[ContentProperty("FontSize")]
	public class FontAdapter : IMarkupExtension {

		const int kSmallWidth = 350;
		const int kMediumWidth = 480;
		const int kLargeWidth = 720;




		double _fontSize;
		public double FontSize {

			get { return _fontSize; }
			set { _fontSize = value; }
		}

		public FontAdapter () {

		}
		public object ProvideValue (IServiceProvider serviceProvider)
		{
			return GetAdaptedFontSize ();
		}

		/// <summary>
		/// Example: FontSize 14 on a 500-wide screen falls in the middle band and returns 16, boxed
		/// as a double.
		/// </summary>
		public object GetAdaptedFontSize()
		{
			var fontSize = FontSize;

			if (App.ScreenWidth >= kSmallWidth && App.ScreenWidth < kMediumWidth) {
				fontSize += 1;
			}
			else if (App.ScreenWidth >= kMediumWidth && App.ScreenWidth < kLargeWidth) {
				fontSize += 2;
			}
			else if (App.ScreenWidth >= kLargeWidth) {
				fontSize += 3;
			}
			return fontSize;
		}
	}
}
