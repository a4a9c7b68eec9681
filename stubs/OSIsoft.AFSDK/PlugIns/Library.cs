// Stand-in parts of the OSIsoft.AF library that only the explorer plug-ins (008) use: models,
// analysis, case and notification types, reference types and the PI system's data reference
// plug-ins. The store keeps none of the first kinds, so their finders search empty sets.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF
{
    /// <summary>A plug-in of the server, such as a data reference.</summary>
    public partial class AFPlugIn : AFObject
    {
        public AFPlugIn(string name)
        {
            Name = name;
        }
    }

    public partial class AFPlugIns : AFNamedCollection<AFPlugIn>
    {
        internal AFPlugIns(AFObject owner) : base(owner) { }

        internal override AFPlugIn CreateItem(string name)
        {
            return new AFPlugIn(name);
        }
    }

    public partial class PISystem
    {
        /// <summary>The data references this stand-in reads (PI Point) and those its databases' attributes name.</summary>
        public AFPlugIns DataReferencePlugIns
        {
            get
            {
                var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase) { "PI Point" };
                foreach (AFDatabase db in Databases)
                    AFXmlExport.ForEachObject(db, o =>
                    {
                        var attribute = o as AFAttribute;
                        var template = o as AFAttributeTemplate;
                        string name = attribute != null ? attribute.DataReferenceName : template != null ? template.DataReferenceName : null;
                        if (!string.IsNullOrEmpty(name))
                            names.Add(name);
                    });
                var plugIns = new AFPlugIns(this);
                foreach (string name in names)
                    plugIns.Add(name);
                return plugIns;
            }
        }
    }
}

namespace OSIsoft.AF.Asset
{
    public partial class AFElements
    {
        public AFDatabase Database { get { return Owner == null ? null : Owner.Database; } }
    }

    public partial class AFReferenceType : AFObject
    {
    }

    public partial class AFElementTemplate
    {
        private Type instanceType;

        /// <summary>The kind of object the template makes.</summary>
        public Type InstanceType
        {
            get { return instanceType ?? typeof(AFElement); }
            set { instanceType = value; }
        }
    }
}

namespace OSIsoft.AF.Modeling
{
    public partial class AFModel : AFElement
    {
        public AFModel(string name) : base(name) { }

        public static AFModels FindModels(AFDatabase database, AFElement root, string filter, AFSearchField field, bool includeChildren,
            AFSortField sortField, AFSortOrder order, int maxCount)
        {
            IEnumerable<AFElement> roots = root != null ? root.Elements : database.Elements;
            var models = new AFModels(database);
            foreach (AFModel model in AFSearch.Find(AFSearch.Walk(roots, e => e.Elements, includeChildren).OfType<AFModel>(), database, AFIdentity.Model, filter, field, order, maxCount))
                models.Add(model);
            return models;
        }
    }

    /// <summary>A list of models found in a database; it leaves each model in its parent element.</summary>
    public partial class AFModels : AFNamedCollection<AFModel>
    {
        internal AFModels(AFObject owner) : base(owner) { }

        internal override AFModel CreateItem(string name)
        {
            return new AFModel(name);
        }

        public override void Add(AFModel item)
        {
            AFObject parent = item.Parent;
            base.Add(item);
            item.Parent = parent;
        }
    }

    public partial class AFLayer : AFObject
    {
    }
}

namespace OSIsoft.AF.Analysis
{
    public partial class AFAnalysis : AFObject
    {
    }

    public partial class AFModelAnalysis : AFAnalysis
    {
    }

    public partial class AFCase : AFObject
    {
    }

    public partial class AFAnalysisTemplate : AFObject
    {
        public static AFNamedCollectionList<AFAnalysisTemplate> FindAnalysisTemplates(AFDatabase database, string filter, AFSearchField field, AFSortField sortField, AFSortOrder order, int maxCount)
        {
            return AFSearch.Find(Enumerable.Empty<AFAnalysisTemplate>(), database, AFIdentity.AnalysisTemplate, filter, field, order, maxCount);
        }
    }
}

namespace OSIsoft.AF.Notification
{
    public partial class AFNotification : AFObject
    {
    }

    public partial class AFNotificationTemplate : AFObject
    {
    }
}

namespace OSIsoft.AF.ElectronicSignatures
{
    /// <summary>Named only so that the namespace exists.</summary>
    public partial class AFSignature
    {
    }
}

namespace OSIsoft.AF.Asset
{
    public partial class AFAttribute
    {
        /// <summary>The stored value as the viewers show it, or the data reference's configuration.</summary>
        public string StoredValueText
        {
            get { return string.IsNullOrEmpty(DataReferenceName) ? Convert.ToString(StoredValue) : DataReferenceName + ": " + ConfigString; }
        }
    }
}

namespace OSIsoft.AF
{
    public abstract partial class AFObject
    {
        /// <summary>Marks the object as changed by this user, to be saved at check-in.</summary>
        public void CheckOut()
        {
            IsCheckedOut = true;
        }
    }
}
