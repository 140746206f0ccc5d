namespace WmiMonitor.UIControls
{
    /// <summary>
    /// WMI query type
    /// </summary>
    class WmiQueryType : BaseQueryType
    {
        public WmiQueryType()
        {
            // Sets the display title for this query type.
            Title = "WMI Query";
        }
    }
}
