/*
 * Contract for showing a short message to the user and dismissing it again.
 */
namespace AldaLin.Interfaces
{
    public interface IToast
    {
        void Show(string message);
        void dismissMessage();

    }
}
