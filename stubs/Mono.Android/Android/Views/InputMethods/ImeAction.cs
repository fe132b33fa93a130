// Stand-in for Mono.Android's Android.Views.InputMethods.ImeAction: what the keyboard's action key of a text
// field does (done, next, search, ...).
namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
        Previous = 7
    }
}
