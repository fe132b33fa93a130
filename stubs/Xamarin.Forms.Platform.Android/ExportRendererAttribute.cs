// Stand-in for Xamarin.Forms.Platform.Android's Xamarin.Forms.ExportRendererAttribute: names the renderer the
// platform makes for a type of view ([assembly: ExportRenderer(typeof(View), typeof(Renderer))]).
using System;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}
