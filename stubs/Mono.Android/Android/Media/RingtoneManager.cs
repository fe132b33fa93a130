// Stand-in for Mono.Android's Android.Media.RingtoneManager and RingtoneType: the sounds the device is set to
// play by default, by kind.
using System.Collections.Generic;

namespace Android.Media
{
    public enum RingtoneType
    {
        Notification = 2
    }

    public class RingtoneManager : Java.Lang.Object
    {
        static readonly Dictionary<RingtoneType, string> defaultSounds = new Dictionary<RingtoneType, string>
        {
            { RingtoneType.Notification, "content://media/internal/audio/media/30" }
        };

        public static Android.Net.Uri GetActualDefaultRingtoneUri(Android.Content.Context context, RingtoneType type)
        {
            string sound;
            return defaultSounds.TryGetValue(type, out sound) ? new Android.Net.Uri(sound) : null;
        }
    }
}
