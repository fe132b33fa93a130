// Stand-in for Xamarin.Forms.Platform.Android's ResourcesProvider (ISystemResourcesProvider): the device styles
// (Device.Styles.TitleStyle, BodyStyle, ...) at the text sizes Android's text appearances have.
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Maps each device style key to a Label style whose only setter is a fixed font size.
    /// </summary>
    internal sealed class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = LabelStyle(22),
                [Device.Styles.SubtitleStyleKey] = LabelStyle(18),
                [Device.Styles.BodyStyleKey] = LabelStyle(14),
                [Device.Styles.CaptionStyleKey] = LabelStyle(14),
                [Device.Styles.ListItemTextStyleKey] = LabelStyle(18),
                [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14)
            };
        }

        static Style LabelStyle(double fontSize)
        {
            return new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } }
            };
        }
    }
}
