// Stand-in for Mono.Android's Android.OS.Bundle: the state an activity saved, handed back to OnCreate.
namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
    }
}
