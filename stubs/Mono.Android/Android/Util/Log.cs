// Stand-in for Mono.Android's Android.Util.Log: the device's log (logcat), written to the standard error stream.
using System;

namespace Android.Util
{
    public static class Log
    {
        public static int Warn(string tag, string msg)
        {
            var line = "W/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }
}
