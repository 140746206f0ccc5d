/*
 * Four display states; Unknown is implicitly 0, the default.
 */
namespace WmiMonitor.UIControls
{
    public enum StatusType
    {
        Unknown,
        OK,
        Warning,
        Critical
    }
}
