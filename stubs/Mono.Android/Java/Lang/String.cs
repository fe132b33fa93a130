// Stand-in for Mono.Android's Java.Lang.String and Java.Lang.ICharSequence: a Java string wrapping a .NET one,
// handed where Android takes a character sequence (a notification channel's name).
namespace Java.Lang
{
    public interface ICharSequence : Android.Runtime.IJavaObject
    {
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value;
        }
    }
}
