// Stand-in for Mono.Android's Java.Lang.Boolean: the boxed answer a web cookie callback receives.
namespace Java.Lang
{
    public sealed class Boolean : Object
    {
        readonly bool value;

        public Boolean(bool value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value ? "true" : "false";
        }
    }
}
