using AldaLin.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopyRightView : ContentPage
    {
        public CopyRightView()
        {
            // Header and Body are named XAML elements, so they can only be set after
            // InitializeComponent has built the page.
            InitializeComponent();
            Header.Text = "Copyright and Trademark Information";
            // Expert users take their country from the expert detail and other users from
            // UserDetail. Both branches apply the same rules and texts.
            if (UserContext.Instance.GetIsExpert())
            {
                var country = UserContext.Instance.GetExpertUeserDetail().Country;
                if (!string.IsNullOrEmpty(country))
                {
                    // Both sides are uppercased, so "us", "Ca" or "united states" all match. Only
                    // these four whole values count, so "USA" or "U.S." gets the other notice.
                    if (country.ToUpper() == "United States".ToUpper() || country.ToUpper() == "Canada".ToUpper() ||
                    country.ToUpper() == "US".ToUpper() || country.ToUpper() == "CA".ToUpper())
                    {
                        // The North American notice names "Example Life Science" where the other
                        // notice says "Example"; the rest of the text is the same.
                        Body.Text = "© 2020 Example Holdings AG, Sampletown, Exampleland and/or its affiliates. All rights reserved. Example Life Science, the vibrant E, Labline, Purelab, Clearwater, Samplechem, ExaBio, Vireon and product brands(as indicated in our websites) are trademarks of Example Holdings AG, Sampletown, Exampleland or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
                    }
                    else
                    {
                        Body.Text = "© 2020 Example Holdings AG, Sampletown, Exampleland and/or its affiliates. All rights reserved. Example, the vibrant E, Labline, Purelab, Clearwater, Samplechem, ExaBio, Vireon and product brands(as indicated in our websites) are trademarks of Example Holdings AG, Sampletown, Exampleland or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
                    }
                }
                else
                {
                    // A null or empty country gets the same notice as a country outside the four
                    // matched values.
                    Body.Text = "© 2020 Example Holdings AG, Sampletown, Exampleland and/or its affiliates. All rights reserved. Example, the vibrant E, Labline, Purelab, Clearwater, Samplechem, ExaBio, Vireon and product brands(as indicated in our websites) are trademarks of Example Holdings AG, Sampletown, Exampleland or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
                }
            }
            else
            {
                // The non-expert path reads the lowercase country property and applies the same
                // checks, in a different order.
                var country = UserContext.Instance.UserDetail.country;
                if (!string.IsNullOrEmpty(country))
                {
                    if (country.ToUpper() == "US".ToUpper() || country.ToUpper() == "CA".ToUpper() ||
                    country.ToUpper() == "United States".ToUpper() || country.ToUpper() == "Canada".ToUpper())
                    {
                        Body.Text = "© 2020 Example Holdings AG, Sampletown, Exampleland and/or its affiliates. All rights reserved. Example Life Science, the vibrant E, Labline, Purelab, Clearwater, Samplechem, ExaBio, Vireon and product brands(as indicated in our websites) are trademarks of Example Holdings AG, Sampletown, Exampleland or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
                    }
                    else
                    {
                        Body.Text = "© 2020 Example Holdings AG, Sampletown, Exampleland and/or its affiliates. All rights reserved. Example, the vibrant E, Labline, Purelab, Clearwater, Samplechem, ExaBio, Vireon and product brands(as indicated in our websites) are trademarks of Example Holdings AG, Sampletown, Exampleland or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
                    }
                }
                else
                {
                    Body.Text = "© 2020 Example Holdings AG, Sampletown, Exampleland and/or its affiliates. All rights reserved. Example, the vibrant E, Labline, Purelab, Clearwater, Samplechem, ExaBio, Vireon and product brands(as indicated in our websites) are trademarks of Example Holdings AG, Sampletown, Exampleland or its affiliates.Detailed information on trademarks is available via publicly accessible resources.";
                }
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base handler and sets AppResumed to false every time this page comes
            // into view.
            AldaLinApplicationContext.Instance.AppResumed = false;
        }
    }
}
