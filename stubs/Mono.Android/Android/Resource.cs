// Stand-in for Mono.Android's Android.Resource: the ids of the resources the Android framework itself holds.
namespace Android
{
    public partial class Resource
    {
        public partial class Color
        {
            // aapt resource value: 0x0106000D
            public const int Transparent = 17170445;
        }
    }
}
