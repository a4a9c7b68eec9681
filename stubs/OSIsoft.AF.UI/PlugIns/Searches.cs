// Stand-in parts of the OSIsoft.AF.UI library that only the explorer plug-ins (008, 012) use: text
// search options, search results, the saved searches of a database, and the element attribute and
// PI point search dialogs. Saved searches keep their names and name filters under the user's
// registry key, per database and collection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    public enum AFUITextSearchOption { None, Contains, ExactMatch, StartsWith, EndsWith }

    /// <summary>How the text of a quick search is matched, on which field, and how many results are kept.</summary>
    public class SearchOptions
    {
        public SearchOptions(AFSearchField field, AFUITextSearchOption option, bool includeChildren, int maxCount)
        {
            AFSearchField = field;
            TextSearchOption = option;
            IncludeChildren = includeChildren;
            MaxCount = maxCount;
        }

        public AFSearchField AFSearchField { get; private set; }
        public AFUITextSearchOption TextSearchOption { get; private set; }
        public bool IncludeChildren { get; private set; }
        public int MaxCount { get; private set; }

        /// <summary>The wildcard name filter for the text: *text* for Contains, text* for StartsWith, *text for EndsWith.</summary>
        public string ApplySearchOption(string text)
        {
            text = (text ?? "").Trim();
            switch (TextSearchOption)
            {
                case AFUITextSearchOption.Contains: return "*" + text + "*";
                case AFUITextSearchOption.StartsWith: return text + "*";
                case AFUITextSearchOption.EndsWith: return "*" + text;
                default: return text;
            }
        }
    }

    public class SearchUpdatedEventArgs : EventArgs
    {
        public SearchUpdatedEventArgs(object source)
        {
            Source = source;
        }

        public object Source { get; private set; }
    }

    public static class AFIdentities
    {
        public const AFIdentity AFAttribute = AFIdentity.Attribute;
        public const AFIdentity AFEventFrame = AFIdentity.EventFrame;
        public const AFIdentity AFEventFrameSearches = AFIdentity.EventFrameSearches;
        public const AFIdentity AFTransferSearches = AFIdentity.TransferSearches;
    }

    /// <summary>A search shown in the tree: its criteria and the objects they found.</summary>
    public class AFSearchBase
    {
        protected AFSearchBase(AFDatabase database, AFIdentity identity)
        {
            Database = database;
            SearchContentsIdentity = identity;
            Name = Text = "";
        }

        public AFDatabase Database { get; set; }
        public bool SearchExecuted { get { return SearchResults != null; } }
        public string Name { get; set; }
        public string Text { get; set; }
        public bool UseNameForText { get { return false; } }
        public AFIdentity SearchContentsIdentity { get; private set; }
        public AFSearchCriteria BaseSearchCriteria { get; set; }
        public IAFList SearchResults { get; set; }

        /// <summary>The collection of saved searches that holds this one.</summary>
        public AFBaseSearches Searches { get; internal set; }

        public void SetSearchResults(IAFList results, bool replace)
        {
            SearchResults = results;
        }

        /// <summary>Runs the criteria again.</summary>
        public void DoSearch(bool append, SearchUpdatedEventArgs e)
        {
            if (BaseSearchCriteria is AFEventFrameCriteria)
                SearchResults = ((AFEventFrameCriteria)BaseSearchCriteria).FindEventFrames();
            else if (BaseSearchCriteria is AFTransferCriteria)
                SearchResults = ((AFTransferCriteria)BaseSearchCriteria).FindTransfers();
            else if (BaseSearchCriteria is AFElementCriteria)
                SearchResults = ((AFElementCriteria)BaseSearchCriteria).QuickSearch();
            else if (BaseSearchCriteria is AFAttributeCriteria)
                SearchResults = ((AFAttributeCriteria)BaseSearchCriteria).FindAttributes();
        }

        private string CriteriaName { get { return (Searches == null ? "" : Searches.Name + ":") + Name; } }

        public bool PersistedDataExists
        {
            get { using (RegistryKey key = AFBaseSearches.OpenKey(Database, false)) return key != null && key.GetValue(CriteriaName) != null; }
        }

        public void PersistCriteria()
        {
            if (BaseSearchCriteria != null)
                using (RegistryKey key = AFBaseSearches.OpenKey(Database, true))
                    key.SetValue(CriteriaName, BaseSearchCriteria.NameFilter ?? "*");
        }

        public void LoadPersistedCriteria()
        {
            using (RegistryKey key = AFBaseSearches.OpenKey(Database, false))
                if (key != null && BaseSearchCriteria != null)
                    BaseSearchCriteria.NameFilter = (string)key.GetValue(CriteriaName, BaseSearchCriteria.NameFilter);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Text) ? Name : Text;
        }
    }

    public class AFSearchResult : AFSearchBase
    {
        public AFSearchResult(AFSearchCriteria criteria, bool temporary) : base(criteria.Database, AFIdentity.SearchResults)
        {
            BaseSearchCriteria = criteria;
        }

        public AFSearchResult(AFDatabase database, bool temporary) : base(database, AFIdentity.SearchResults) { }
    }

    public class AFEventFrameSearch : AFSearchBase
    {
        public AFEventFrameSearch(AFDatabase database, bool temporary) : base(database, AFIdentity.EventFrame)
        {
            BaseSearchCriteria = new AFEventFrameCriteria(database);
        }

        public AFEventFrameCriteria AFEventFrameCriteria
        {
            get { return BaseSearchCriteria as AFEventFrameCriteria; }
            set { BaseSearchCriteria = value; }
        }
    }

    public class AFTransferSearch : AFSearchBase
    {
        public AFTransferSearch(AFDatabase database, bool temporary) : base(database, AFIdentity.Transfer)
        {
            BaseSearchCriteria = new AFTransferCriteria(database);
        }

        public AFTransferCriteria AFTransferCriteria
        {
            get { return BaseSearchCriteria as AFTransferCriteria; }
            set { BaseSearchCriteria = value; }
        }
    }

    public class AFAttributeSearch : AFSearchBase
    {
        public AFAttributeSearch(AFDatabase database, bool temporary) : base(database, AFIdentity.Attribute) { }
    }

    /// <summary>A named collection of saved searches of one kind in a database.</summary>
    public abstract class AFBaseSearches : IEnumerable<AFSearchBase>
    {
        private readonly List<AFSearchBase> searches = new List<AFSearchBase>();

        protected AFBaseSearches(string name, AFDatabase database, AFIdentity identity)
        {
            Name = name;
            Database = database;
            ItemIdentity = identity;
        }

        public string Name { get; set; }
        public AFDatabase Database { get; private set; }
        public AFIdentity ItemIdentity { get; private set; }
        public int Count { get { return searches.Count; } }

        protected abstract AFSearchBase CreateSearch();

        internal static RegistryKey OpenKey(AFDatabase database, bool write)
        {
            string path = UserSettings.AFCommonRegPath + @"\Searches\" + (database == null ? "" : database.GetPath().TrimStart('\\'));
            return write ? Registry.CurrentUser.CreateSubKey(path) : Registry.CurrentUser.OpenSubKey(path);
        }

        public void Add(AFSearchBase search)
        {
            Add(search, true);
        }

        public void Add(AFSearchBase search, bool persist)
        {
            search.Searches = this;
            searches.Add(search);
            if (persist)
                PersistSearches();
        }

        public void Sort(IComparer<AFSearchBase> comparer)
        {
            searches.Sort(comparer);
        }

        /// <summary>Reads the names of the saved searches, then each one's criteria.</summary>
        public void LoadPersistedSearches(AFDatabase database)
        {
            searches.Clear();
            using (RegistryKey key = OpenKey(database, false))
            {
                string names = key == null ? null : key.GetValue(Name) as string;
                if (string.IsNullOrEmpty(names))
                    return;
                foreach (string name in names.Split('\n'))
                {
                    AFSearchBase search = CreateSearch();
                    search.Name = search.Text = name;
                    search.Searches = this;
                    search.LoadPersistedCriteria();
                    searches.Add(search);
                }
            }
        }

        public void PersistSearches()
        {
            using (RegistryKey key = OpenKey(Database, true))
                key.SetValue(Name, string.Join("\n", searches.Where(s => s.BaseSearchCriteria != null && !(s is AFSearchResult)).Select(s => s.Name)));
        }

        public IEnumerator<AFSearchBase> GetEnumerator()
        {
            return searches.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return searches.GetEnumerator();
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class AFEventFrameSearches : AFBaseSearches
    {
        public AFEventFrameSearches(string name, AFDatabase database) : base(name, database, AFIdentity.EventFrameSearches) { }

        protected override AFSearchBase CreateSearch()
        {
            return new AFEventFrameSearch(Database, false);
        }
    }

    public class AFTransferSearches : AFBaseSearches
    {
        public AFTransferSearches(string name, AFDatabase database) : base(name, database, AFIdentity.TransferSearches) { }

        protected override AFSearchBase CreateSearch()
        {
            return new AFTransferSearch(Database, false);
        }
    }

    public class ElementAttributeSearchDialog : EventFrameAttributeSearchDialog
    {
        public ElementAttributeSearchDialog() : base("Element Attribute Search") { }
    }

    /// <summary>Finds the PI points of one of the store's PI servers by a name filter (wildcards * and ?).</summary>
    public class TagSearchDialog : AFOkCancelForm
    {
        private readonly TextBox filter = new TextBox { Text = "*" };
        private readonly ComboBox servers = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        public TagSearchDialog() : base("PI Point Search")
        {
            ClientSize = new Size(340, 100);
            AddRow("Name:", filter);
            AddRow("PI Server:", servers);
            servers.Items.AddRange(new PIServers().ToArray());
            if (servers.Items.Count > 0)
                servers.SelectedIndex = 0;
        }

        /// <summary>The points found on OK.</summary>
        public PIPointList PIPoints { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK && servers.SelectedItem != null)
                PIPoints = PIPoint.FindPIPoints((PIServer)servers.SelectedItem, filter.Text);
            base.OnFormClosing(e);
        }
    }
}
