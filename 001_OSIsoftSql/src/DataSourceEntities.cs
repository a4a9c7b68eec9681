/*
 * Defines a value key for a data source, made of type and name, with field-by-field equality and a
 * hash that agrees with it. Two property holders turn a key/value dictionary into a
 * semicolon-separated connection-property string, and their code is identical.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;

namespace OSIsoft.Sql
{
    class DataSourceKey
    {
        public string DataSourceType { get; private set; }
        public string DataSourceName { get; private set; }

        public DataSourceKey(string dataSourceType, string dataSourceName)
        {
          this.DataSourceType = dataSourceType;
          this.DataSourceName = dataSourceName;
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            if (obj == null && this == null)
            {
                return true;
            }

            DataSourceKey compareObj = obj as DataSourceKey;

            // String == already matches two nulls, so keys whose name and type are both null are
            // equal. The comparison is ordinal and case-sensitive: ("T","a") differs from
            // ("T","A").
            if(((DataSourceName == null && compareObj.DataSourceName == null) || (DataSourceName == compareObj.DataSourceName)) &&
                ((DataSourceType == null && compareObj.DataSourceType == null) || (DataSourceType == compareObj.DataSourceType)))
            { return true; }

            return false;
        }

        public override int GetHashCode()
        {
            // ("T","N") hashes "\T\N", and null parts concatenate as empty, so equal keys always
            // build the same string.
            return String.Concat(@"\", DataSourceType, @"\", DataSourceName).GetHashCode();
        }
    }
    
  class AfDataSourceProperties : IDataSourceProperties
  {
    internal Dictionary<String, String> propertyList = new Dictionary<string, string>();

    public void SetConnectionProperties(Dictionary<string, string> propertyList)
    {
      // The caller's dictionary is kept by reference rather than copied, so the caller's later
      // changes show up in GetConnectionProperties.
      this.propertyList = propertyList;
    }

    public string GetConnectionProperties()
    {
      // Pairs follow the dictionary's enumeration order: {Host=h, Port=1} gives "Host=h;Port=1".
      // Values are neither quoted nor escaped, and an empty dictionary gives "".
      return String.Join(";", propertyList.Select(p => p.Key + "=" + p.Value));
    }
  }

  class PiDataSourceProperties : IDataSourceProperties
  {
    internal Dictionary<String, String> propertyList = new Dictionary<string, string>();

    public void SetConnectionProperties(Dictionary<string, string> propertyList)
    {
      // As in the other holder, the dictionary is stored by reference.
      this.propertyList = propertyList;
    }

    public string GetConnectionProperties()
    {
      // Same key=value;key=value format as AfDataSourceProperties.
      return String.Join(";", propertyList.Select(p => p.Key + "=" + p.Value));
    }
  }
}
