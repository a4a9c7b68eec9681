// Stand-in parts of the OSIsoft.AF library that only the explorer plug-ins (008, 012) use: result
// lists, identities, search criteria and finders, run on the AF stand-in's model. A name filter
// takes the wildcards * and ?, compared ignoring case; saved criteria keep their name filter under
// the user's registry key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF
{
    /// <summary>The kinds of objects; each name has a value of its own.</summary>
    public enum AFIdentity
    {
        None, Database, Element, ElementTemplate, Attribute, AttributeTemplate, Category, Categories, EnumerationSet, Table,
        ReferenceType, EventFrame, Transfer, Model, AnalysisTemplate, UnitsOfMeasure, UOMClass, UOM,
        EventFrameSearches, TransferSearches, SearchResults,
        AnalysisCategory, AttributeCategory, ElementCategory, ReferenceTypeCategory, TableCategory, CategoryEventFrame, CategoryUOM,
        CategoryAnyModelSupport, CategoryNotificationContact, CategoryNotificationTemplate,
        AnalysisCategories, AttributeCategories, ElementCategories, ReferenceTypeCategories, TableCategories,
        Case, Layer, Notification, NotificationTemplate, NotificationContactTemplate,
    }

    public enum AFSearchField { Name, Description }

    public enum AFSortField { Name,
        StartTime,
    }

    public enum AFSortOrder { Ascending, Descending }

    public interface IAFList : IEnumerable
    {
        int Count { get; }
        object this[int index] { get; }
    }

    public interface IAFList<T> : IAFList, IEnumerable<T>
    {
    }

    /// <summary>A plain list of model objects, such as a search result; it leaves each object's parent alone.</summary>
    public class AFNamedCollectionList<T> : List<T>, IAFList<T> where T : AFObject
    {
        public AFNamedCollectionList() : this(AFIdentity.None, null) { }

        public AFNamedCollectionList(IEnumerable<T> items) : this(AFIdentity.None, null) { if (items != null) AddRange(items); }

        public AFNamedCollectionList(AFIdentity identity) : this(identity, null) { }

        public AFNamedCollectionList(AFIdentity identity, AFDatabase database)
        {
            Identity = identity;
            Database = database;
        }

        public AFIdentity Identity { get; private set; }
        public AFDatabase Database { get; private set; }

        object IAFList.this[int index] { get { return this[index]; } }
    }

    public abstract partial class AFNamedCollection<T> : IAFList<T>
    {
    }

    /// <summary>Whether the user may change an object: not when its PI system is marked read-only in the store.</summary>
    public class AFObjectSecurity
    {
        private readonly AFObject owner;

        internal AFObjectSecurity(AFObject owner)
        {
            this.owner = owner;
        }

        public bool CanWrite
        {
            get { return owner.PISystem == null || !AFStore.IsReadOnly(owner.PISystem.Name); }
            set { AFStore.SetReadOnly(owner.PISystem.Name, !value); }
        }
    }

    public abstract partial class AFObject
    {
        public AFObjectSecurity Security { get { return new AFObjectSecurity(this); } }
    }

    internal static partial class AFStore
    {
        /// <summary>A PI system denies writing while the store holds "&lt;system&gt;.xml.readonly" beside its file.</summary>
        public static bool IsReadOnly(string system)
        {
            return System.IO.File.Exists(SystemFile(system) + ".readonly");
        }

        public static void SetReadOnly(string system, bool readOnly)
        {
            if (readOnly)
                System.IO.File.WriteAllText(SystemFile(system) + ".readonly", "");
            else
                System.IO.File.Delete(SystemFile(system) + ".readonly");
        }
    }

    /// <summary>The name filters, sorting and count limits that every finder shares.</summary>
    public static class AFSearch
    {
        public static bool Matches(string filter, string text)
        {
            if (string.IsNullOrEmpty(filter) || filter == "*")
                return true;
            string pattern = "^" + Regex.Escape(filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(text ?? "", pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        public static AFNamedCollectionList<T> Find<T>(IEnumerable<T> items, AFDatabase database, AFIdentity identity, string filter,
            AFSearchField field, AFSortOrder order, int maxCount) where T : AFObject
        {
            var found = items.Where(i => Matches(filter, field == AFSearchField.Description ? i.Description : i.Name));
            found = order == AFSortOrder.Descending ? found.OrderByDescending(i => i.Name, StringComparer.CurrentCultureIgnoreCase)
                : found.OrderBy(i => i.Name, StringComparer.CurrentCultureIgnoreCase);
            var list = new AFNamedCollectionList<T>(identity, database);
            list.AddRange(maxCount > 0 ? found.Take(maxCount) : found);
            return list;
        }

        /// <summary>The elements (or event frames) below the roots, their children too when fullHierarchy is set.</summary>
        internal static IEnumerable<T> Walk<T>(IEnumerable<T> roots, Func<T, IEnumerable<T>> children, bool fullHierarchy)
        {
            foreach (T item in roots)
            {
                yield return item;
                if (fullHierarchy)
                    foreach (T child in Walk(children(item), children, true))
                        yield return child;
            }
        }
    }

    /// <summary>What every criteria object shares: a database, a name filter and its saving under a name.</summary>
    public abstract class AFSearchCriteria
    {
        private const string Key = @"Software\PISystem\AF Client\Criteria";

        protected AFSearchCriteria(AFDatabase database)
        {
            Database = database;
            NameFilter = "*";
            MaximumQueryCount = 1000;
        }

        public AFDatabase Database { get; set; }
        public string NameFilter { get; set; }
        public AFSearchField TextSearchField { get; set; }
        public bool SearchFullHierarchy { get; set; }
        public AFSortField SortField { get; set; }
        public AFSortOrder SortOrder { get; set; }
        public int MaximumQueryCount { get; set; }

        public void SaveCriteria(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
                key.SetValue(name, NameFilter ?? "");
        }

        public void RestoreCriteria(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Key))
                if (key != null)
                    NameFilter = (string)key.GetValue(name, NameFilter);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public enum AFEventFrameSearchMode { None, BackwardFromStartTime, ForwardFromStartTime, BackwardFromEndTime, ForwardFromEndTime }
}

namespace OSIsoft.AF.Asset
{
    public partial class AFElementCriteria : AFSearchCriteria
    {
        public AFElementCriteria(AFDatabase database) : base(database) { }

        public AFElement RootElement { get; set; }

        public AFNamedCollectionList<AFElement> QuickSearch()
        {
            IEnumerable<AFElement> roots = RootElement != null ? RootElement.Elements : Database.Elements;
            return AFSearch.Find(AFSearch.Walk(roots, e => e.Elements, SearchFullHierarchy), Database, AFIdentity.Element,
                NameFilter, TextSearchField, SortOrder, MaximumQueryCount);
        }
    }

    /// <summary>Attributes of the elements, event frames or transfers that the inner criteria find.</summary>
    public partial class AFAttributeCriteria : AFSearchCriteria
    {
        public AFAttributeCriteria(AFDatabase database) : base(database) { }

        public AFElementCriteria ElementCriteria { get; set; }
        public AFEventFrameCriteria EventFrameCriteria { get; set; }
        public AFTransferCriteria TransferCriteria { get; set; }

        public AFNamedCollectionList<AFAttribute> FindAttributes()
        {
            foreach (AFSearchCriteria inner in new AFSearchCriteria[] { ElementCriteria, EventFrameCriteria, TransferCriteria }.Where(c => c != null))
                inner.Database = Database;    // the owners are searched in this criteria's database
            IEnumerable<AFBaseElement> owners = ElementCriteria != null ? ElementCriteria.QuickSearch().Cast<AFBaseElement>()
                : EventFrameCriteria != null ? EventFrameCriteria.FindEventFrames().Cast<AFBaseElement>()
                : TransferCriteria != null ? TransferCriteria.FindTransfers().Cast<AFBaseElement>() : Enumerable.Empty<AFBaseElement>();
            return AFSearch.Find(owners.SelectMany(o => o.Attributes), Database, AFIdentity.Attribute, NameFilter, TextSearchField, SortOrder, MaximumQueryCount);
        }
    }

    public partial class AFElementTemplate
    {
        /// <summary>
        /// The sortField argument is not passed on, so results are always ordered by name, whereas
        /// the library sorts by the field it is given. FindEnumerationSets and FindTables below do
        /// the same.
        /// </summary>
        public static AFNamedCollectionList<AFElementTemplate> FindElementTemplates(AFDatabase database, string filter, AFSearchField field, AFSortField sortField, AFSortOrder order, int maxCount)
        {
            return AFSearch.Find(database.ElementTemplates, database, AFIdentity.ElementTemplate, filter, field, order, maxCount);
        }
    }

    public partial class AFEnumerationSet
    {
        public static AFNamedCollectionList<AFEnumerationSet> FindEnumerationSets(AFDatabase database, string filter, AFSearchField field, AFSortField sortField, AFSortOrder order, int maxCount)
        {
            return AFSearch.Find(database.EnumerationSets, database, AFIdentity.EnumerationSet, filter, field, order, maxCount);
        }
    }

    public partial class AFTable
    {
        public static AFNamedCollectionList<AFTable> FindTables(AFDatabase database, string filter, AFSearchField field, AFSortField sortField, AFSortOrder order, int maxCount)
        {
            return AFSearch.Find(database.Tables, database, AFIdentity.Table, filter, field, order, maxCount);
        }
    }
}

namespace OSIsoft.AF.EventFrame
{
    public partial class AFEventFrameCriteria : AFSearchCriteria
    {
        public AFEventFrameCriteria(AFDatabase database) : base(database)
        {
            SearchFullHierarchy = true;
        }

        public AFEventFrame SearchRoot { get; set; }
        public bool SearchUsingTimeRange { get; set; }
        public AFEventFrameSearchMode EventFrameSearchMode { get; set; }
        public string AFStartTimeString { get; set; }

        /// <summary>
        /// SearchUsingTimeRange, EventFrameSearchMode and AFStartTimeString are ignored here, so
        /// every event frame below the roots is searched. The library limits the search to the time
        /// and mode given.
        /// </summary>
        public AFNamedCollectionList<AFEventFrame> FindEventFrames()
        {
            IEnumerable<AFEventFrame> roots = SearchRoot != null ? SearchRoot.EventFrames : Database.EventFrames;
            return AFSearch.Find(AFSearch.Walk(roots, f => f.EventFrames, SearchFullHierarchy).Where(f => !(f is AFTransfer)), Database,
                AFIdentity.EventFrame, NameFilter, TextSearchField, SortOrder, MaximumQueryCount);
        }
    }

    /// <summary>A transfer is an event frame that moves material; the store keeps it among the event frames.</summary>
    public partial class AFTransfer : AFEventFrame
    {
        public AFTransfer(string name) : base(name) { }
    }

    public partial class AFTransferCriteria : AFSearchCriteria
    {
        public AFTransferCriteria(AFDatabase database) : base(database) { }

        public bool SearchUsingTimeRange { get; set; }
        public AFEventFrameSearchMode EventFrameSearchMode { get; set; }
        public string AFStartTimeString { get; set; }

        /// <summary>
        /// SearchUsingTimeRange, EventFrameSearchMode and AFStartTimeString are ignored here, and
        /// so is SearchFullHierarchy, because the walk always descends the whole event frame tree.
        /// The library limits a transfer search to the time and mode given.
        /// </summary>
        public AFNamedCollectionList<AFTransfer> FindTransfers()
        {
            return AFSearch.Find(AFSearch.Walk(Database.EventFrames, f => f.EventFrames, true).OfType<AFTransfer>(), Database,
                AFIdentity.Transfer, NameFilter, TextSearchField, SortOrder, MaximumQueryCount);
        }
    }
}
