/*
 * Shows a heading, a message and one button, with the text of each set through a bindable
 * property. Each property's change callback copies the new string into the matching XAML element:
 * Alert, Msg or btn. A click branches on the button's current text. "Login" clears the stored
 * session and resets the app to the landing page. " Give Feedback" drops the top page, opens a
 * feedback form and then reports survey completion.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AldaLin.Utility;
using AldaLin.Views.Template;
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;

namespace AldaLin.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessView : ContentView
    {
        public SuccessView()
        {
            // Creates the Alert, Msg and btn elements that the property callbacks below write to.
            InitializeComponent();
        }
        /// <summary>
        /// The default is null, and the callback runs only when the value actually changes, so the
        /// label keeps its XAML text until a different value arrives.
        /// </summary>
        public static readonly BindableProperty LblAlertTextProperty = BindableProperty.Create(propertyName: "LblAlertText", returnType: typeof(string), declaringType: typeof(SuccessView), defaultValue: default(string), defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) =>
        {
            ((SuccessView)bindable).Alert.Text = newVal as string;
        });

        public string LblAlertText
        {
            get { return (string)GetValue(LblAlertTextProperty); }
            set { SetValue(LblAlertTextProperty, value); }
        }

        public static readonly BindableProperty LblTextProperty = BindableProperty.Create(propertyName: "LblText", returnType: typeof(string), declaringType: typeof(SuccessView), defaultValue: default(string), defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) =>
        {
            ((SuccessView)bindable).Msg.Text = newVal as string;
        });

        public string LblText
        {
            get { return (string)GetValue(LblTextProperty); }
            set { SetValue(LblTextProperty, value); }
        }

        public static readonly BindableProperty BtnTextProperty = BindableProperty.Create(propertyName: "BtnText", returnType: typeof(string), declaringType: typeof(SuccessView), defaultValue: default(string), defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) =>
        {
            ((SuccessView)bindable).btn.Text = newVal as string;
        });

        public string BtnText
        {
            get { return (string)GetValue(BtnTextProperty); }
            set { SetValue(BtnTextProperty, value); }
        }

        /// <summary>
        /// The match is exact and case-sensitive, and " Give Feedback" starts with a space, so any
        /// other BtnText makes a click do nothing.
        /// </summary>
        private async void btn_Clicked(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            if (button.Text.Equals("Login"))
            {
                // The token and user details are cleared before the root page is swapped, so the
                // landing page starts signed out.
                UserContext.Instance.RemoveToken();
                UserContext.Instance.RemoveAllUserDeatild();
                // Assigning MainPage replaces the whole navigation stack instead of pushing onto
                // it.
                Application.Current.MainPage = new NavigationPage(new LandingView())
                {
                    BarBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"],
                    BarTextColor = Color.White
                };
            }
            else if (button.Text.Equals(" Give Feedback"))
            {
                // Removes the topmost page, at index Count - 1; with three pages, that is index 2.
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://forms.office.com/Pages/ResponsePage.aspx?id=FEEDBACK_FORM_ID_PLACEHOLDER"));
                ExpandablevCardViewService expandablevCardViewService = new ExpandablevCardViewService();
                // Completion is reported only when a lab request id is set, and only after the
                // launcher call returns.
                if(AldaLinApplicationContext.Instance.LabRequestId != null)
                    await expandablevCardViewService.GetSurveyCompleted(AldaLinApplicationContext.Instance.LabRequestId);
            }
        }
    }
}
