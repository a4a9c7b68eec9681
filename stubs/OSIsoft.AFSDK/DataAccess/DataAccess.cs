// Stand-in part of the OSIsoft.AF library that the data-access module (004/007) uses: value
// qualities, value lists read over a time range, extended properties of elements, and the
// object types it names only to map them.
using System.Collections.Generic;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Time
{
    /// <summary>A time range, handed on to the attributes that read their values over it.</summary>
    public partial struct AFTimeRange
    {
    }
}

namespace OSIsoft.AF.Asset
{
    public partial class AFValue
    {
        public bool IsGood { get { return Status == AFValueStatus.Good; } }
        public bool Annotated { get; set; }
        public bool Questionable { get; set; }
        public bool Substituted { get; set; }
    }

    public partial class AFValues : List<AFValue>
    {
    }

    public partial class AFElement
    {
        private readonly Dictionary<string, object> extendedProperties = new Dictionary<string, object>();
        public IDictionary<string, object> ExtendedProperties { get { return extendedProperties; } }
    }

    public partial class AFAttribute
    {
        /// <summary>The store keeps one value an attribute: that value, at most numberOfValues of it.</summary>
        public AFValues GetValues(AFTimeRange timeRange, int numberOfValues, OSIsoft.AF.UnitsOfMeasure.UOM desiredUOM)
        {
            var values = new AFValues();
            if (numberOfValues != 0)
                values.Add(GetValue());
            return values;
        }
    }
}

namespace OSIsoft.AF
{
    public partial class AFTransfers { }
    public partial class AFContact { }
}

namespace OSIsoft.AF.Collective
{
    public partial class AFCollective { }
}

namespace OSIsoft.AF.Analysis
{
    public partial class AFAdjustment { }
    public partial class AFAdjustments { }
    public partial class AFAnalyses { }
    public partial class AFAnalysisTemplates { }
    public partial class AFCases { }
    public partial class AFResult { }
    public partial class AFResults { }
}

namespace OSIsoft.AF.Modeling
{
    public partial class AFConnection { }
    public partial class AFConnections { }
    public partial class AFPorts { }
}

namespace OSIsoft.AF.Notification
{
    public partial class AFNotificationContact { }
    public partial class AFNotificationContactTemplate { }
    public partial class AFNotificationContent { }
}
