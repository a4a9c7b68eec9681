// Stand-in part of OSIsoft.AF.AFDatabase for the explorer's query date: the time the database is
// viewed at. The store keeps no history, so every query date shows the stored objects.
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    public partial class AFDatabase
    {
        private AFTime queryDate = AFTime.MaxValue;

        /// <summary>The time the database is viewed at; MaxValue for the latest.</summary>
        public AFTime QueryDate { get { return queryDate; } }

        public AFDatabase ApplyQueryDate(AFTime time)
        {
            queryDate = time;
            return this;
        }
    }
}
