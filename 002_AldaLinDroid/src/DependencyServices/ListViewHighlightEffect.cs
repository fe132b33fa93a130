/*
 * Platform effect, exported as AldaLin.ListViewHighlightEffect, that keeps an Android list view
 * from showing a selection highlight. On attach it turns off choice mode and sets a transparent
 * selector and cache color hint; detaching restores nothing.
 */
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Android.Widget.ListView;

[assembly: ResolutionGroupName("AldaLin")]
[assembly: ExportEffect(typeof(AldaLin.Droid.DependencyServices.ListViewHighlightEffect), "ListViewHighlightEffect")]

namespace AldaLin.Droid.DependencyServices
{
    public class ListViewHighlightEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            ListView listView = (ListView)Control;
            listView.ChoiceMode = ChoiceMode.None;

            if (listView != null)
            {
                listView.SetSelector(Android.Resource.Color.Transparent);
                listView.CacheColorHint = Android.Graphics.Color.Transparent;
            }
        }

        protected override void OnDetached()
        {
        }
    }
}
