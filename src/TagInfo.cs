using System;
using System.Runtime.Serialization;

namespace WmiMonitor
{
    /// <summary>
    /// A template's tag. The free tool keeps tags only so that template files round-trip.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TagInfo", Namespace = "http://schemas.valtemex.com/2007/08/APM")]
    public class TagInfo
    {
    }
}
