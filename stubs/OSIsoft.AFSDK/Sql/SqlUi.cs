// Stand-in for the parts of the OSIsoft.AF library that the PI SQL query UI's event-frame sample
// generator (001_OSIsoftSql/src/Ui/Element.cs, EventFrame.cs, Simulation.cs) calls: attribute values,
// template settings, event-frame times and search, PI time strings, and saving objects to the store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
    public partial class AFObject
    {
        /// <summary>Writes the object's database (or PI system) to the store.</summary>
        public void ApplyChanges()
        {
            if (Database != null)
                Database.ApplyChanges();
            else if (PISystem != null)
                PISystem.ApplyChanges();
        }

        public void CheckIn()
        {
            IsCheckedOut = false;
            if (PISystem != null)
                PISystem.Save(true);
        }
    }

    public partial class AFCategory
    {
        public AFCategory() : this(null)
        {
        }
    }

    public partial class AFVersion
    {
        public string Comment { get; set; }

        public DateTime ObsoleteDate { get; private set; }

        public void SetEffectiveDate(AFTime effectiveDate)
        {
            EffectiveDate = effectiveDate.LocalTime;
        }

        public void SetObsoleteDate(AFTime obsoleteDate)
        {
            ObsoleteDate = obsoleteDate.LocalTime;
        }
    }

    public enum AFSearchMode
    {
        /// <summary>Event frames that start within the range, its ends included.</summary>
        StartInclusive,
        /// <summary>Event frames that overlap the range.</summary>
        Overlapped
    }
}

namespace OSIsoft.AF.Time
{
    public partial struct AFTime
    {
        private static readonly Regex offsetList = new Regex(@"^(\s*[+-]\s*\d+(?:\.\d+)?\s*[smhd])+\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex offset = new Regex(@"([+-])\s*(\d+(?:\.\d+)?)\s*([smhd])", RegexOptions.IgnoreCase);

        /// <summary>
        /// Reads a PI time string: "*" (now), "t" or "today", "y" or "yesterday", or a date and time,
        /// each optionally followed by offsets such as "-1h" or "+ 1d"; a bare offset counts from now.
        /// </summary>
        public AFTime(string time) : this(Parse(time))
        {
        }

        public static implicit operator AFTime(string time)
        {
            return new AFTime(time);
        }

        public static explicit operator DateTime(AFTime time)
        {
            return time.UtcTime;
        }

        private static DateTime Parse(string time)
        {
            string text = (time ?? "").Trim();
            int split = text.Length;
            for (int i = 0; i < text.Length; i++)
            {
                if ((text[i] == '+' || text[i] == '-') && offsetList.IsMatch(text.Substring(i)))
                {
                    split = i;
                    break;
                }
            }
            string head = text.Substring(0, split).Trim();
            string lower = head.ToLowerInvariant();
            DateTime result;
            if (lower == "" || lower == "*")
                result = DateTime.Now;
            else if (lower == "t" || lower == "today")
                result = DateTime.Today;
            else if (lower == "y" || lower == "yesterday")
                result = DateTime.Today.AddDays(-1);
            else if (!DateTime.TryParse(head, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out result))
                throw new FormatException(string.Format("'{0}' is not a valid time.", time));
            foreach (Match match in offset.Matches(text.Substring(split)))
            {
                double amount = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture) * (match.Groups[1].Value == "-" ? -1 : 1);
                switch (match.Groups[3].Value.ToLowerInvariant())
                {
                    case "s": result = result.AddSeconds(amount); break;
                    case "m": result = result.AddMinutes(amount); break;
                    case "h": result = result.AddHours(amount); break;
                    default: result = result.AddDays(amount); break;
                }
            }
            return result;
        }
    }
}

namespace OSIsoft.AF.Asset
{
    public enum AFValueStatus
    {
        Good,
        Bad,
        Questionable
    }

    /// <summary>A value with its time and quality.</summary>
    public partial class AFValue
    {
        public AFValue(object value)
        {
            Value = value;
            Timestamp = AFTime.Now;
            Status = AFValueStatus.Good;
        }

        public object Value { get; set; }

        public AFTime Timestamp { get; set; }

        public AFValueStatus Status { get; set; }

        public override string ToString()
        {
            return Convert.ToString(Value, CultureInfo.CurrentCulture);
        }
    }

    public enum AFElementType
    {
        None,
        Other,
        Node,
        Boundary,
        Transfer,
        Flow,
        Measurement,
        Container,
        EventFrame
    }

    public partial class AFBaseElement
    {
        /// <summary>The attribute that stands for the whole element.</summary>
        public AFAttribute DefaultAttribute { get; set; }
    }

    public partial class AFAttribute
    {
        public bool IsConfigurationItem { get; set; }

        public UnitsOfMeasure.UOM DefaultUOM { get; set; }

        public object TypeQualifier { get; set; }

        public AFPlugIn DataReferencePlugIn { get; set; }

        /// <summary>The value kept in the store, timed now.</summary>
        public AFValue GetValue()
        {
            return new AFValue(StoredValue);
        }

        /// <summary>Sets the value kept in the store (written by ApplyChanges or CheckIn), converted to the attribute's type
        /// as the import does; a value that does not convert is refused with the import's message.</summary>
        public void SetValue(AFValue newValue)
        {
            StoredValue = AFXmlImport.ConvertValue(newValue.Value, Type, this);
        }

        public void SetValue(object newValue, UnitsOfMeasure.UOM uom)
        {
            StoredValue = AFXmlImport.ConvertValue(newValue is AFValue ? ((AFValue)newValue).Value : newValue, Type, this);
        }
    }

    public partial class AFElementTemplate
    {
        public AFElementTemplate() : this(null)
        {
        }

        public AFElementType Type { get; set; }

        public bool AllowElementToExtend { get; set; }

        public AFAttributeTemplate DefaultAttribute { get; set; }

        /// <summary>One of Ports, or null while none is set.</summary>
        public Modeling.AFPort DefaultInputPort { get; set; }

        public Modeling.AFPort DefaultOutputPort { get; set; }

        public Modeling.AFPort DefaultUndirectedPort { get; set; }
    }

    public partial class AFAttributeTemplate
    {
        public bool IsConfigurationItem { get; set; }

        public bool IsIndexed { get; set; }

        public UnitsOfMeasure.UOM DefaultUOM { get; set; }

        public object TypeQualifier { get; set; }

        public AFPlugIn DataReferencePlugIn { get; set; }
    }
}

namespace OSIsoft.AF.EventFrame
{
    public partial class AFEventFrame
    {
        /// <summary>A new top-level event frame of the database.</summary>
        public AFEventFrame(AFDatabase database, string name) : this(name)
        {
            database.EventFrames.Add(this);
        }

        public AFElement PrimaryReferencedElement { get; set; }

        /// <summary>True for an event frame of the database itself, not one inside another event frame.</summary>
        public bool IsRoot
        {
            get { return !(Parent is AFEventFrame); }
        }

        public void SetStartTime(AFTime startTime)
        {
            StartTime = startTime.LocalTime;
        }

        public void SetEndTime(AFTime endTime)
        {
            EndTime = endTime.LocalTime;
        }

        /// <summary>
        /// The database's event frames (under searchRoot when given, all levels when searchFullHierarchy)
        /// that start in [startTime, endTime] (StartInclusive) or overlap it, whose name matches nameFilter
        /// (* and ? wildcards) and whose template and primary element match when given; sorted, then
        /// startIndex skipped and at most maxCount returned.
        /// </summary>
        public static IList<AFEventFrame> FindEventFrames(AFDatabase database, AFEventFrame searchRoot, AFSearchMode searchMode,
            AFTime startTime, AFTime endTime, string nameFilter, string referencedElementNameFilter, AFCategory category,
            AFElementTemplate template, object valueFilter, bool searchFullHierarchy, AFSortField sortField, AFSortOrder sortOrder,
            int startIndex, int maxCount)
        {
            IEnumerable<AFEventFrame> frames = searchRoot != null ? searchRoot.EventFrames : database.EventFrames;
            if (searchFullHierarchy)
                frames = Descendants(frames);
            DateTime start = startTime.LocalTime, end = endTime.LocalTime;
            frames = frames.Where(f => searchMode == AFSearchMode.StartInclusive
                ? f.StartTime >= start && f.StartTime <= end
                : f.StartTime <= end && f.EndTime >= start);
            frames = frames.Where(f => Matches(f.Name, nameFilter)
                && (referencedElementNameFilter == null || f.PrimaryReferencedElement != null && Matches(f.PrimaryReferencedElement.Name, referencedElementNameFilter))
                && (category == null || f.Categories.Contains(category))
                && (template == null || f.Template == template));
            Func<AFEventFrame, object> key = f => sortField == AFSortField.Name ? f.Name : (object)f.StartTime;
            frames = sortOrder == AFSortOrder.Ascending ? frames.OrderBy(key) : frames.OrderByDescending(key);
            return frames.Skip(startIndex).Take(maxCount).ToList();
        }

        private static IEnumerable<AFEventFrame> Descendants(IEnumerable<AFEventFrame> frames)
        {
            foreach (AFEventFrame frame in frames)
            {
                yield return frame;
                foreach (AFEventFrame child in Descendants(frame.EventFrames))
                    yield return child;
            }
        }

        private static bool Matches(string name, string filter)
        {
            return string.IsNullOrEmpty(filter)
                || Regex.IsMatch(name ?? "", "^" + Regex.Escape(filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
        }
    }
}
