// Stand-in for Mono.Android's Android.Runtime.IJavaObject: what every Java object the app holds implements.
namespace Android.Runtime
{
    public interface IJavaObject
    {
    }
}
