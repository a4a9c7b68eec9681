// Stand-in parts of the OSIsoft.AF library that only the spreadsheet add-in (013) uses: the further
// category lists and reference types of a database, template filters, model lists and the relative
// time words of AFTime, on the AF stand-in's model.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF
{
    public partial class AFDatabase
    {
        private AFCategories analysisCategories, referenceTypeCategories, tableCategories;
        private AFReferenceTypes referenceTypes;

        public AFCategories AnalysisCategories { get { return analysisCategories ?? (analysisCategories = new AFCategories(this, false)); } }
        public AFCategories ReferenceTypeCategories { get { return referenceTypeCategories ?? (referenceTypeCategories = new AFCategories(this, false)); } }
        public AFCategories TableCategories { get { return tableCategories ?? (tableCategories = new AFCategories(this, false)); } }
        public AFReferenceTypes ReferenceTypes { get { return referenceTypes ?? (referenceTypes = new AFReferenceTypes(this)); } }
    }
}

namespace OSIsoft.AF.Asset
{
    public partial class AFReferenceType
    {
        public AFReferenceType(string name)
        {
            Name = name;
        }
    }

    public partial class AFReferenceTypes : AFNamedCollection<AFReferenceType>
    {
        internal AFReferenceTypes(AFObject owner) : base(owner) { }

        internal override AFReferenceType CreateItem(string name)
        {
            return new AFReferenceType(name);
        }
    }
    public partial class AFElement
    {
        public bool IsDeleted { get { return Database == null; } }

        public AFIdentity Identity { get { return this is AFModel ? AFIdentity.Model : AFIdentity.Element; } }
    }

    public partial class AFElements
    {
        /// <summary>The model is read from the store with its PI system; nothing is cached apart.</summary>
        public void Refresh()
        {
        }
    }

    public partial class AFElementTemplates
    {
        /// <summary>The templates whose elements are of that type.</summary>
        public AFNamedCollectionList<AFElementTemplate> FilterBy(Type instanceType)
        {
            var list = new AFNamedCollectionList<AFElementTemplate>(AFIdentity.ElementTemplate, Owner as AFDatabase);
            list.AddRange(this.Where(t => t.InstanceType == instanceType));
            return list;
        }
    }
}

namespace OSIsoft.AF.Modeling
{
    public class AFPort : AFObject
    {
    }

    public partial class AFPorts : AFNamedCollection<AFPort>
    {
        internal AFPorts(AFObject owner) : base(owner) { }

        internal override AFPort CreateItem(string name)
        {
            return new AFPort { Name = name };
        }
    }

    public partial class AFLayers : AFNamedCollection<AFLayer>
    {
        internal AFLayers(AFObject owner) : base(owner) { }

        internal override AFLayer CreateItem(string name)
        {
            return new AFLayer { Name = name };
        }
    }

    public partial class AFModels
    {
        public static implicit operator AFNamedCollectionList<AFModel>(AFModels models)
        {
            var list = new AFNamedCollectionList<AFModel>(AFIdentity.Model, models.Owner as AFDatabase);
            list.AddRange(models);
            return list;
        }
    }
}

namespace OSIsoft.AF.Time
{
    public partial struct AFTime
    {
        /// <summary>Reads "*" (now), "t" (today), "y" (yesterday) or a date and time.</summary>
        public static bool TryParse(string text, out AFTime time)
        {
            DateTime parsed;
            switch ((text ?? "").Trim().ToLowerInvariant())
            {
                case "*": time = Now; return true;
                case "t": time = DateTime.Today.ToUniversalTime(); return true;
                case "y": time = DateTime.Today.AddDays(-1).ToUniversalTime(); return true;
            }
            bool ok = DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out parsed);
            time = ok ? new AFTime(parsed.ToUniversalTime()) : default(AFTime);
            return ok;
        }

        /// <summary>The word of a relative time ("*", "t", "y") in a culture; the stand-in has one set.</summary>
        public static string GetAbbreviatedName(object name, CultureInfo culture)
        {
            return Convert.ToString(name, culture);
        }
    }
}
