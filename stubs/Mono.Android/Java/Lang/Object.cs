// Stand-in for Mono.Android's Java.Lang.Object: the base of the Java objects the app holds (system services,
// intents, files), which JavaCast<T>() turns into the class they are.
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject
    {
    }
}
