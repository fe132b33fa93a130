/*
 * Two video states, New and Complete, with implicit values zero and one.
 */
namespace AldaLin.Utility
{
    public enum VideoStatus
    {
        New,
        Complete
    }
}
