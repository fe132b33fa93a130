// Stand-in for Mono.Android's Android.Views.GravityFlags: where on the screen something (a toast) is placed.
using System;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        Center = 0x11
    }
}
