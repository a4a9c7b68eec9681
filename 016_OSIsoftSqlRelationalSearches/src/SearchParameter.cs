using System;
using System.Collections.Generic;

namespace OSIsoft.Sql.RelationalSearches
{
    /// <summary>
    /// Represents a parameter of a search, which may be bound to a value by the user.
    /// </summary>
    public abstract class SearchParameter : SearchPart
    {
        protected List<object> values;
        protected SearchColumn columnLink;

        /// <summary>
        /// Creates an SQL predicate for this parameter against the specified underlying table column.
        /// </summary>
        /// <param name="underlyingTableColumn"> One of the underlying table columns over which this predicate must be generated. </param>
        /// <returns>The generated SQL predicate as a string.</returns>
        public abstract string GeneratePredicate(TableColumn underlyingTableColumn);

        public string Description
        {
            get;
            private set;
        }

        public bool IsOptional
        {
            get;
            private set;
        }

        public uint MaxValueCount
        {
            get;
            private set;
        }

        public bool IsSynchronized
        {
            get;
            private set;
        }

        internal SearchParameter RelatedParameter
        {
            get;
            private set;
        }

        public bool CanBeFlaggedAsMain
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets and obtains the value that this parameter is bound to. Because a parameter may be bound to multiple values, this property is an enumeration of objects.
        /// </summary>
        public IEnumerable<object> Values
        {
            get
            {
                if (columnLink == null)
                {
                    return values;
                }

                return null;
            }

            set
            {
                values = new List<object>(value);
                columnLink = null;
            }
        }

        /// <summary>
        /// Sets and gets a parameter bound to a single value by the user. Ignores the MaxValueCount parameter.
        /// </summary>
        public object Value
        {
            get
            {
                if (values == null || values.Count != 1)
                {
                    return null;
                }

                return values[0];
            }

            set
            {
                List<object> fakeList = new List<object>(1);
                fakeList.Add(value);
                Values = fakeList;
            }
        }

        /// <summary>
        /// Sets and obtains the column in a different search that this parameter is linked to instead of being bound to a specific value.
        /// </summary>
        public SearchColumn ColumnLink
        {
            get
            {
                return columnLink;
            }

            set
            {
                if (value != null)
                {
                    value.UnderlyingTableColumns.GetEnumerator();
                }

                columnLink = value;
            }
        }

        /// <summary>
        /// Determines whether this parameter is bound to a value or a column by the user.
        /// </summary>
        public bool IsBound
        {
            get
            {
                return Values != null || ColumnLink != null;
            }
        }

        internal override bool IsInvolved
        {
            get
            {
                return IsBound;
            }
        }

        public SearchParameter(Search search, string name, string description, IEnumerable<TableColumn> underlyingTableColumns, bool isOptional = true, uint maxValueCount = 1, bool isSynchronized = false, SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, underlyingTableColumns)
        {
            this.Description = description;
            this.IsOptional = isOptional;
            this.MaxValueCount = maxValueCount;
            this.IsSynchronized = isSynchronized;
            this.RelatedParameter = (relatedParameter != null) ? relatedParameter : this;
            this.CanBeFlaggedAsMain = canBeFlaggedAsMain;
        }

        public SearchParameter(Search search, string name, string description, TableColumn underlyingTableColumn, bool isOptional = true, uint maxValueCount = 1, bool isSynchronized = false, SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, underlyingTableColumn)
        {
            this.Description = description;
            this.IsOptional = isOptional;
            this.MaxValueCount = maxValueCount;
            this.IsSynchronized = isSynchronized;
            this.RelatedParameter = (relatedParameter != null) ? relatedParameter : this;
            this.CanBeFlaggedAsMain = canBeFlaggedAsMain;
        }

        public SearchParameter(Search search, string name, string description, CommonType type, bool isOptional = true, uint maxValueCount = 1, bool isSynchronized = false, SearchParameter relatedParameter = null, bool canBeFlaggedAsMain = true)
            : base(search, name, type)
        {
            this.Description = description;
            this.IsOptional = isOptional;
            this.MaxValueCount = maxValueCount;
            this.IsSynchronized = isSynchronized;
            this.RelatedParameter = (relatedParameter != null) ? relatedParameter : this;
            this.CanBeFlaggedAsMain = canBeFlaggedAsMain;
        }

        protected bool CheckValues(IEnumerable<object> values)
        {
            Type clrType = CommonTypeToClrType(Type);
            foreach (object value in values)
            {
                if (value != null && !clrType.IsInstanceOfType(value))
                {
                    return false;
                }
            }
            return true;
        }

        public static Type CommonTypeToClrType(CommonType commonType)
        {
            switch (commonType)
            {
                case CommonType.I1: return typeof(SByte);
                case CommonType.I2: return typeof(Int16);
                case CommonType.I4: return typeof(Int32);
                case CommonType.I8: return typeof(Int64);
                case CommonType.Ui1: return typeof(Byte);
                case CommonType.Ui2: return typeof(UInt16);
                case CommonType.Ui4: return typeof(UInt32);
                case CommonType.Ui8: return typeof(UInt64);
                case CommonType.R4: return typeof(Single);
                case CommonType.R8: return typeof(Double);
                case CommonType.Bool: return typeof(Boolean);
                case CommonType.String: return typeof(String);
                case CommonType.WString: return typeof(String);
                case CommonType.DateTime: return typeof(DateTime);
                case CommonType.Time: return typeof(TimeSpan);
                case CommonType.Guid: return typeof(Guid);
                case CommonType.Variant: return typeof(Object);
                case CommonType.Binary: return typeof(Object);
                default: return typeof(Int32);
            }
        }
    }
}
