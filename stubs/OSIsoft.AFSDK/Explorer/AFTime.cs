// Stand-in for OSIsoft.AF.Time.AFTime: a point in time kept in UTC, with MaxValue meaning "latest".
using System;

namespace OSIsoft.AF.Time
{
    public partial struct AFTime : IComparable<AFTime>
    {
        private readonly DateTime utc;

        public AFTime(DateTime time)
        {
            utc = time.Kind == DateTimeKind.Utc ? time : time == DateTime.MaxValue ? DateTime.SpecifyKind(time, DateTimeKind.Utc) : time.ToUniversalTime();
        }

        public static AFTime MaxValue { get { return new AFTime(DateTime.SpecifyKind(DateTime.MaxValue, DateTimeKind.Utc)); } }
        public static AFTime Now { get { return new AFTime(DateTime.UtcNow); } }

        public DateTime UtcTime { get { return utc; } }
        public DateTime LocalTime { get { return utc == DateTime.MaxValue ? utc : utc.ToLocalTime(); } }

        public int CompareTo(AFTime other) { return utc.CompareTo(other.utc); }
        public override bool Equals(object obj) { return obj is AFTime && ((AFTime)obj).utc == utc; }
        public override int GetHashCode() { return utc.GetHashCode(); }
        public override string ToString() { return LocalTime.ToString(); }

        public static implicit operator AFTime(DateTime time) { return new AFTime(time); }

        public static bool operator ==(AFTime a, AFTime b) { return a.utc == b.utc; }
        public static bool operator !=(AFTime a, AFTime b) { return a.utc != b.utc; }
        public static bool operator <(AFTime a, AFTime b) { return a.utc < b.utc; }
        public static bool operator >(AFTime a, AFTime b) { return a.utc > b.utc; }
        public static bool operator <=(AFTime a, AFTime b) { return a.utc <= b.utc; }
        public static bool operator >=(AFTime a, AFTime b) { return a.utc >= b.utc; }
    }
}
