// Stand-in for OSIsoft.AF.AFDatabase, AFDatabases, AFCategory and AFCategories: databases of the
// AF stand-in's model, saved to the store (AFStore.cs) on ApplyChanges and CheckIn.
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF
{
    public partial class AFDatabase : AFObject
    {
        public AFDatabase(string name)
        {
            Name = name;
            Elements = new AFElements(this);
            ElementTemplates = new AFElementTemplates(this);
            ElementCategories = new AFCategories(this, false);
            AttributeCategories = new AFCategories(this, false);
            EnumerationSets = new AFEnumerationSets(this);
            Tables = new AFTables(this);
            EventFrames = new AFEventFrames(this);
        }

        public override PISystem PISystem { get { return Parent as PISystem; } }

        public override AFDatabase Database { get { return this; } }

        public AFElements Elements { get; private set; }
        public AFElementTemplates ElementTemplates { get; private set; }
        public AFCategories ElementCategories { get; private set; }
        public AFCategories AttributeCategories { get; private set; }
        public AFEnumerationSets EnumerationSets { get; private set; }
        public AFTables Tables { get; private set; }
        public AFEventFrames EventFrames { get; private set; }

        /// <summary>Writes the database's PI system to the store.</summary>
        public void ApplyChanges()
        {
            if (PISystem != null)
                PISystem.Save();
        }

        /// <summary>Checks in every checked-out object of the database and saves it.</summary>
        public void CheckIn()
        {
            AFXmlExport.ForEachObject(this, o => o.IsCheckedOut = false);
            if (PISystem != null)
                PISystem.Save(true);
        }

        internal override AFObject FindChild(string childName, char separator)
        {
            return separator == '\\' ? Elements[childName] : null;
        }
    }

    public partial class AFDatabases : AFNamedCollection<AFDatabase>
    {
        internal AFDatabases(PISystem owner) : base(owner)
        {
        }

        internal override AFDatabase CreateItem(string name)
        {
            return new AFDatabase(name);
        }
    }

    /// <summary>A category of elements or attributes, defined in a database.</summary>
    public partial class AFCategory : AFObject
    {
        public AFCategory(string name)
        {
            Name = name;
        }
    }

    /// <summary>A database's categories, or the categories an object refers to (a reference list leaves Parent alone).</summary>
    public partial class AFCategories : AFNamedCollection<AFCategory>
    {
        internal AFCategories(AFObject owner, bool references) : base(owner, references)
        {
        }

        internal override AFCategory CreateItem(string name)
        {
            return new AFCategory(name);
        }
    }
}
