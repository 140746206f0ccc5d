namespace WmiMonitor
{
    /// <summary>
    /// Called by a wizard page with true when the wizard may go on to the next page.
    /// </summary>
    public delegate void NavigateForewardDelegate(bool canNavigate);

    /// <summary>
    /// A wizard page that has work to finish before the wizard moves on. It answers through the
    /// NavigateForewardDelegate it was given.
    /// </summary>
    public interface IAsynchronousNavigateForewardPanel
    {
        void BeforeNavigateForeward();
    }
}
