/*
 * Toggles a button's background between two application-resource colors each time the trigger
 * fires: "SelectedGreen" becomes "LightGreen", and any other color becomes "SelectedGreen".
 */
using System;
using Xamarin.Forms;

namespace AldaLin.Triggers
{
	public class ButtonBackgroundTrigger : TriggerAction<Button>
	{
		public ButtonBackgroundTrigger ()
		{
		}

		protected override void Invoke (Button sender)
		{
			sender.BackgroundColor = sender.BackgroundColor.Equals((Color)Xamarin.Forms.Application.Current.Resources["SelectedGreen"]) ? (Color)Xamarin.Forms.Application.Current.Resources["LightGreen"] : (Color)Xamarin.Forms.Application.Current.Resources["SelectedGreen"];
		
		}
	}
}
