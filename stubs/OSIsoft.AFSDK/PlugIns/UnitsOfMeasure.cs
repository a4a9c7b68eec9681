// Stand-in for the OSIsoft.AF.UnitsOfMeasure namespace of the OSIsoft.AF library: a PI system's
// units-of-measure database (classes, each with a canonical unit, and units converted to it by
// factor and offset), kept in the store as "<system>.uom.xml". Export writes that same plain
// format, and import merges such a file in.
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace OSIsoft.AF
{
    public partial class PISystem
    {
        private UnitsOfMeasure.UOMDatabase uomDatabase;

        public UnitsOfMeasure.UOMDatabase UOMDatabase
        {
            get
            {
                if (uomDatabase == null)
                {
                    uomDatabase = new UnitsOfMeasure.UOMDatabase { Parent = this, Name = "UOMDatabase" };
                    uomDatabase.Refresh();
                }
                return uomDatabase;
            }
        }
    }

    /// <summary>Who holds an object checked out; the units-of-measure database is never checked out.</summary>
    public partial class AFCheckOutInfo
    {
        public bool IsCheckedOutToMe { get; internal set; }
    }
}

namespace OSIsoft.AF.UnitsOfMeasure
{
    public partial class UOMDatabase : AFObject
    {
        internal UOMDatabase()
        {
            UOMClasses = new UOMClasses(this);
        }

        public UOMClasses UOMClasses { get; private set; }

        /// <summary>Every unit of every class (a list that leaves each unit in its class).</summary>
        public UOMs UOMs
        {
            get
            {
                var all = new UOMs(this, true);
                foreach (UOMClass c in UOMClasses)
                    foreach (UOM u in c.UOMs)
                        all.Add(u);
                return all;
            }
        }

        public AFCheckOutInfo CheckOutInfo { get { return null; } }

        private string FileName { get { return Path.Combine(AFStore.Folder, PISystem.Name + ".uom.xml"); } }

        /// <summary>Reads the database again from the store.</summary>
        public void Refresh()
        {
            UOMClasses.Clear();
            if (File.Exists(FileName))
                Import(FileName);
        }

        /// <summary>Writes the database to the store.</summary>
        public void CheckIn()
        {
            Export(FileName);
        }

        public void Export(string file)
        {
            using (XmlWriter w = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
            {
                w.WriteStartElement("UOMDatabase");
                foreach (UOMClass c in UOMClasses)
                {
                    w.WriteStartElement("UOMClass");
                    w.WriteAttributeString("Name", c.Name);
                    w.WriteAttributeString("Description", c.Description);
                    foreach (UOM u in c.UOMs)
                    {
                        w.WriteStartElement("UOM");
                        w.WriteAttributeString("Name", u.Name);
                        w.WriteAttributeString("Abbreviation", u.Abbreviation);
                        w.WriteAttributeString("Factor", XmlConvert.ToString(u.Factor));
                        w.WriteAttributeString("Offset", XmlConvert.ToString(u.Offset));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        /// <summary>Adds the classes and units of the file that the database does not hold yet; the first unit of a new class is its canonical one.</summary>
        public void Import(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            foreach (XmlElement ce in doc.DocumentElement.SelectNodes("UOMClass"))
            {
                UOMClass c = UOMClasses[ce.GetAttribute("Name")];
                foreach (XmlElement ue in ce.SelectNodes("UOM"))
                {
                    string name = ue.GetAttribute("Name"), abbreviation = ue.GetAttribute("Abbreviation");
                    if (c == null)
                    {
                        c = UOMClasses.Add(ce.GetAttribute("Name"), name, abbreviation);
                        c.Description = ce.GetAttribute("Description");
                    }
                    else if (!c.UOMs.Contains(name))
                        c.UOMs.Add(name, abbreviation, c.CanonicalUOM, XmlConvert.ToDouble(ue.GetAttribute("Factor")), XmlConvert.ToDouble(ue.GetAttribute("Offset")));
                }
            }
        }
    }

    public partial class UOMClass : AFObject
    {
        public UOMClass(string name)
        {
            Name = name;
            UOMs = new UOMs(this, false);
        }

        public UOMs UOMs { get; private set; }

        /// <summary>The unit that the class's other units are converted to.</summary>
        public UOM CanonicalUOM { get { return UOMs.Count > 0 ? UOMs[0] : null; } }
    }

    public partial class UOMClasses : AFNamedCollection<UOMClass>
    {
        internal UOMClasses(AFObject owner) : base(owner) { }

        internal override UOMClass CreateItem(string name)
        {
            return new UOMClass(name);
        }

        public UOMClass Add(string name, string canonicalName, string canonicalAbbreviation)
        {
            if (string.IsNullOrEmpty(canonicalName))
                throw new ArgumentException("A unit-of-measure class needs a canonical unit.");
            if (((UOMDatabase)Owner).UOMs.Contains(canonicalName))
                throw new InvalidOperationException(string.Format("The unit '{0}' already exists.", canonicalName));
            UOMClass c = Add(name);
            c.UOMs.Add(new UOM(canonicalName) { Abbreviation = canonicalAbbreviation, Factor = 1 });
            return c;
        }
    }

    /// <summary>A unit: value in the canonical unit = value * Factor + Offset.</summary>
    public partial class UOM : AFObject
    {
        public UOM(string name)
        {
            Name = name;
            Abbreviation = name;
            Factor = 1;
        }

        public string Abbreviation { get; set; }
        public double Factor { get; set; }
        public double Offset { get; set; }

        public UOMClass Class { get { return Parent as UOMClass; } }
    }

    /// <summary>The units of a class, or (a list that leaves each unit in its class) all units of the database.</summary>
    public partial class UOMs : AFNamedCollection<UOM>
    {
        internal UOMs(AFObject owner, bool references) : base(owner, references)
        {
        }

        internal override UOM CreateItem(string name)
        {
            return new UOM(name);
        }

        /// <summary>Adds a unit to the class of refUOM, defined by its factor and offset to refUOM.</summary>
        public UOM Add(string name, string abbreviation, UOM refUOM, double factor, double offset)
        {
            UOMClass target = References ? refUOM.Class : (UOMClass)Owner;
            var db = target.Parent as UOMDatabase;
            if ((db != null ? db.UOMs : target.UOMs).Contains(name))
                throw new InvalidOperationException(string.Format("The unit '{0}' already exists.", name));
            var uom = new UOM(name) { Abbreviation = abbreviation, Factor = factor * refUOM.Factor, Offset = offset * refUOM.Factor + refUOM.Offset };
            target.UOMs.Add(uom);
            return uom;
        }
    }
}

namespace OSIsoft.AF.UnitsOfMeasure
{
    public partial class UOMDatabase
    {
        /// <summary>The units whose names match the filter (wildcards * and ?), by name.</summary>
        public UOMs FindUOMs(string nameFilter, int maxCount)
        {
            var found = new UOMs(this, true);
            foreach (UOM u in AFSearch.Find(UOMs, null, AFIdentity.UOM, nameFilter, AFSearchField.Name, AFSortOrder.Ascending, maxCount))
                found.Add(u);
            return found;
        }
    }
}
