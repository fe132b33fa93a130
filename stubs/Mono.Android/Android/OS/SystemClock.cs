// Stand-in for Mono.Android's Android.OS.SystemClock: the device's clock since boot. It stands still between
// the phone's commands and moves on only with AndroidDevice.AdvanceClock (the `clock` command).
namespace Android.OS
{
    public static class SystemClock
    {
        internal static long Now = System.Environment.TickCount64;

        public static long ElapsedRealtime()
        {
            return Now;
        }
    }
}
