// Stand-in for the OSIsoft.AF.Asset namespace of the OSIsoft.AF library: elements, attributes,
// element and attribute templates, enumeration sets and tables of the AF stand-in's model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace OSIsoft.AF.Asset
{
    /// <summary>What elements and event frames share: attributes, a template and categories.</summary>
    public abstract partial class AFBaseElement : AFObject
    {
        protected AFBaseElement(string name)
        {
            Name = name;
            Attributes = new AFAttributes(this);
            Categories = new AFCategories(this, true);
        }

        public AFAttributes Attributes { get; private set; }

        public AFCategories Categories { get; private set; }

        public AFElementTemplate Template { get; set; }

        /// <summary>Adds an attribute for each attribute template (of the template and its bases) that has none yet, and completes those there are.</summary>
        internal void AddTemplateAttributes()
        {
            for (AFElementTemplate template = Template; template != null; template = template.BaseTemplate)
                AFAttribute.AddFromTemplates(Attributes, template.AttributeTemplates);
        }

        internal override AFObject FindChild(string childName, char separator)
        {
            return separator == '|' ? Attributes[childName] : null;
        }
    }

    public partial class AFElement : AFBaseElement
    {
        public AFElement(string name) : base(name)
        {
            Elements = new AFElements(this);
        }

        public AFElements Elements { get; private set; }

        internal override AFObject FindChild(string childName, char separator)
        {
            return separator == '\\' ? Elements[childName] : base.FindChild(childName, separator);
        }
    }

    public partial class AFElements : AFNamedCollection<AFElement>
    {
        internal AFElements(AFObject owner) : base(owner)
        {
        }

        internal override AFElement CreateItem(string name)
        {
            return new AFElement(name);
        }
    }

    /// <summary>A named value of an element; its value is stored, or read through a data reference (ConfigString).</summary>
    public partial class AFAttribute : AFObject
    {
        public AFAttribute(string name)
        {
            Name = name;
            Type = typeof(double);
            ConfigString = "";
            DataReferenceName = "";
            Attributes = new AFAttributes(this);
            Categories = new AFCategories(this, true);
        }

        internal override char PathSeparator { get { return '|'; } }

        public AFAttributes Attributes { get; private set; }

        public AFCategories Categories { get; private set; }

        public AFAttributeTemplate Template { get; set; }

        public Type Type { get; set; }

        public string ConfigString { get; set; }

        /// <summary>Name of the data reference plug-in ("PI Point", "Table Lookup", ...), empty for a stored value.</summary>
        internal string DataReferenceName;

        /// <summary>The value kept in the store.</summary>
        internal object StoredValue;

        /// <summary>The element or event frame that holds the attribute.</summary>
        public AFBaseElement Element
        {
            get
            {
                AFObject o = Parent;
                while (o is AFAttribute)
                    o = o.Parent;
                return o as AFBaseElement;
            }
        }

        internal static void AddFromTemplates(AFAttributes attributes, AFAttributeTemplates templates)
        {
            foreach (AFAttributeTemplate template in templates)
            {
                AFAttribute attribute = attributes[template.Name];
                if (attribute == null)
                {
                    attribute = attributes.Add(template.Name);
                    attribute.Type = template.Type;
                    attribute.ConfigString = template.ConfigString;
                    attribute.DataReferenceName = template.DataReferenceName;
                }
                // one given without a value holds the template's default, and each attribute has the template's categories
                if (attribute.StoredValue == null)
                    attribute.StoredValue = template.StoredValue;
                foreach (AFCategory category in template.Categories)
                    if (!attribute.Categories.Contains(category.Name))
                        attribute.Categories.Add(category);
                attribute.Template = template;
                AddFromTemplates(attribute.Attributes, template.AttributeTemplates);
            }
        }

        internal override AFObject FindChild(string childName, char separator)
        {
            return separator == '|' ? Attributes[childName] : null;
        }
    }

    public partial class AFAttributes : AFNamedCollection<AFAttribute>
    {
        internal AFAttributes(AFObject owner) : base(owner)
        {
        }

        internal override AFAttribute CreateItem(string name)
        {
            return new AFAttribute(name);
        }
    }

    public partial class AFElementTemplate : AFObject
    {
        public AFElementTemplate(string name)
        {
            Name = name;
            AttributeTemplates = new AFAttributeTemplates(this);
            Categories = new AFCategories(this, true);
            Ports = new Modeling.AFPorts(this);
        }

        public AFAttributeTemplates AttributeTemplates { get; private set; }

        public AFCategories Categories { get; private set; }

        /// <summary>The connection ports of the template's elements; none on a new template.</summary>
        public Modeling.AFPorts Ports { get; private set; }

        public AFElementTemplate BaseTemplate { get; set; }
    }

    public partial class AFElementTemplates : AFNamedCollection<AFElementTemplate>
    {
        internal AFElementTemplates(AFObject owner) : base(owner)
        {
        }

        internal override AFElementTemplate CreateItem(string name)
        {
            return new AFElementTemplate(name);
        }
    }

    /// <summary>The definition of an attribute that each element of a template gets.</summary>
    public partial class AFAttributeTemplate : AFObject
    {
        public AFAttributeTemplate(string name)
        {
            Name = name;
            Type = typeof(double);
            ConfigString = "";
            DataReferenceName = "";
            AttributeTemplates = new AFAttributeTemplates(this);
            Categories = new AFCategories(this, true);
        }

        internal override char PathSeparator { get { return '|'; } }

        public AFAttributeTemplates AttributeTemplates { get; private set; }

        public AFCategories Categories { get; private set; }

        public Type Type { get; set; }

        public string ConfigString { get; set; }

        internal string DataReferenceName;

        /// <summary>The default value of the attributes made from this template.</summary>
        internal object StoredValue;
    }

    public partial class AFAttributeTemplates : AFNamedCollection<AFAttributeTemplate>
    {
        internal AFAttributeTemplates(AFObject owner) : base(owner)
        {
        }

        internal override AFAttributeTemplate CreateItem(string name)
        {
            return new AFAttributeTemplate(name);
        }
    }

    public partial class AFEnumerationValue
    {
        public AFEnumerationValue(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public int Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A named list of (name, number) values.</summary>
    public partial class AFEnumerationSet : AFObject, IEnumerable<AFEnumerationValue>
    {
        private readonly List<AFEnumerationValue> values = new List<AFEnumerationValue>();

        public AFEnumerationSet(string name)
        {
            Name = name;
        }

        public int Count { get { return values.Count; } }

        public AFEnumerationValue this[string name]
        {
            get { return values.FirstOrDefault(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public AFEnumerationValue Add(string name, int value)
        {
            var item = new AFEnumerationValue(name, value);
            values.Add(item);
            return item;
        }

        public void Clear()
        {
            values.Clear();
        }

        public IEnumerator<AFEnumerationValue> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }

    public partial class AFEnumerationSets : AFNamedCollection<AFEnumerationSet>
    {
        internal AFEnumerationSets(AFObject owner) : base(owner)
        {
        }

        internal override AFEnumerationSet CreateItem(string name)
        {
            return new AFEnumerationSet(name);
        }
    }

    /// <summary>A table of rows kept in the database.</summary>
    public partial class AFTable : AFObject
    {
        public AFTable(string name)
        {
            Name = name;
            Table = new DataTable(name);
        }

        public DataTable Table { get; set; }
    }

    public partial class AFTables : AFNamedCollection<AFTable>
    {
        internal AFTables(AFObject owner) : base(owner)
        {
        }

        internal override AFTable CreateItem(string name)
        {
            return new AFTable(name);
        }
    }
}
