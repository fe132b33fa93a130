// Stand-in for Mono.Android's Android.Content.Intent and ActivityFlags: what the app asks for (an action with
// its data and type, or the class of a receiver or activity), with its string extras and flags.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewDocument = 0x80000,
        NewTask = 0x10000000,
        ClearTask = 0x8000
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        internal string Action { get; }

        internal Type Component { get; }

        internal Android.Net.Uri Data { get; private set; }

        internal string MimeType { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            string value;
            return extras.TryGetValue(name, out value) ? value : null;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            MimeType = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            MimeType = type;
            return this;
        }

        // Intent.filterEquals: the same action, data, type and class, whatever the extras.
        internal bool FilterEquals(Intent other)
        {
            return other != null && other.Action == Action && Equals(other.Data, Data) && other.MimeType == MimeType && other.Component == Component;
        }
    }
}
