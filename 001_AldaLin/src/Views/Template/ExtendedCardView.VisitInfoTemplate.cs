/*
 * Builds the view for one visit-info item: a small picture with a vertical divider, next to a
 * header and a description. The label styles come from FindStyle. It looks in the card's resources
 * and up through its parents, then falls back to the application's resources.
 */
using FFImageLoading;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using System.Windows.Input;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views.Template
{
    public partial class ExtendedCardView : ContentView
    {
        /// <summary>
        /// The picture is 10 high on phones and 12 on tablets. The divider takes its colour from
        /// each item's IsVisibleBoxView. The description's 20 bottom margin separates one visit
        /// info from the next.
        /// </summary>
        private object LoadDataTemplate() {
            var picture = new Image { Margin = new Thickness(0, -6, 0, -6),
                HeightRequest = new OnIdiom<double>()
                {
                    Phone = 10,
                    Tablet = 12
                }
            };
            picture.SetBinding(Image.SourceProperty, new Binding("Picture"));

            var divider = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand, WidthRequest = 1, Margin = new Thickness(20, 0)
            };
            divider.SetBinding(BoxView.ColorProperty, new Binding("IsVisibleBoxView"));

            var pictureColumn = new StackLayout{
                Children = { picture, divider }
            };

            var header = new Label { Margin = new Thickness(0, 0, 0, 0), Style = FindStyle("BlueLabelSmallStyle") };
            header.SetBinding(Label.TextProperty, new Binding("Header"));

            var description = new Label { Margin = new Thickness(0, 0, 0, 20), Style = FindStyle("BlackLabelStyle") };
            description.SetBinding(Label.TextProperty, new Binding("Description"));

            var details = new StackLayout{ Margin = new Thickness(0, -8, 0, -6), Children = { header, description } };

            return new StackLayout{ Orientation = StackOrientation.Horizontal, Children = { pictureColumn, details } };
        }

        private Style FindStyle(string key) {
            // The loop walks from the card up through its parents. The nearest element that holds
            // the key wins, even if its value is not a Style, and in that case the method returns
            // null.
            for (Element element = this; element != null; element = element.Parent) {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value as Style;
            }

            // The application's resources are searched only when no element in the chain has the
            // key. When the application has none either, the method returns null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as Style;

            return null;
        }
    }
}
