/*
 * Holds one search parameter, made of a name, a CommonType and a list of values, for data-bound
 * editing. Value shows the list as a single object: one item appears as itself and several appear
 * as braced text, and setting Value replaces the list. BeginEdit takes a snapshot so that
 * CancelEdit can put back Name and Values. The string indexer checks Value by converting it to the
 * type chosen by Type, writes the converted value back, and returns an error text when the
 * conversion fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using OSIsoft.Sql.RelationalSearches;

namespace OSIsoft.Sql.Ui
{
    public partial class SearchParameterAdapter : IEditableObject, INotifyPropertyChanged, IDataErrorInfo
    {
        private string name;
        private CommonType type;
        private ObservableCollection<object> values;
        /// <summary>
        /// Public field that is true between BeginEdit and EndEdit or CancelEdit. A second
        /// BeginEdit call keeps the first snapshot.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool inEdit;

        /// <summary>
        /// Shallow copy taken by BeginEdit. It keeps the collection that was current at that
        /// moment, because setting Value or Values later swaps in a new collection instead of
        /// changing the old one.
        /// </summary>
        private SearchParameterAdapter backupCopy;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public CommonType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// The setter copies the items into a new collection, so the caller's collection is never
        /// shared. Assigning null is ignored and leaves the current values in place.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ObservableCollection<object> Values
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                var currentValues = new List<object>();
                foreach(var val in value)
                {
                    currentValues.Add(val);
                }
                values = new ObservableCollection<object>(currentValues);
            }
            get { return values; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get 
            {
                // Two or more values become one brace-wrapped, comma-separated text. For the
                // values 1 and 2 the loop builds ", 1, 2", Substring(2) drops the leading
                // separator, and the result is "{1, 2}".
                string res;
                int count = values.Count;
                switch (count)
                {
                    case 0:
                        return null;
                    case 1:
                        return values[0];
                    default:
                        res = "";
                        foreach (var item in values)
                        {
                            res = res + ", " + item;
                        }
                        res = "{" + res.Substring(2) + "}";
                        return res;
                }
            }
            set 
            {
                // An empty string clears the list and does not raise PropertyChanged. Any other
                // value, including null, becomes the list's only item.
                if (value is string && string.IsNullOrEmpty(value as string))
                {
                    values = new ObservableCollection<object>();
                    return;
                }
                //if the value is not an array we put it to the values collection
                values = new ObservableCollection<object> {value};
                OnPropertyChanged("Value");
            }
        }

        public SearchParameterAdapter()
        {
            values = new ObservableCollection<object>();   
        }

        public void BeginEdit()
        {
            if (inEdit)
            {
                return;
            }
            inEdit = true;
            // MemberwiseClone copies field references, so the backup points at the values
            // collection that is current now.
            backupCopy = MemberwiseClone() as SearchParameterAdapter;
        }

        public void CancelEdit()
        {
            if (!inEdit)
            {
                return;
            }
            inEdit = false;
            Name = backupCopy.Name;
            // Goes through the Values setter, so the restored list is a fresh copy of the backup's
            // collection. Type is not restored.
            Values = backupCopy.Values;
        }

        public void EndEdit()
        {
            if (!inEdit)
            {
                return;
            }
            inEdit = false;
            // Dropping the snapshot keeps the edited name and values.
            backupCopy = null;
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Error
        {
            get { return "Heeeeeeeeeej"; }
        }
        
        /// <summary>
        /// IDataErrorInfo indexer. Only the "Value" column is checked; every other column returns
        /// null, which means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName == "Value")
                {
                    // Covers an empty list and an item whose text is empty; both return an empty
                    // string instead of a message.
                    if (String.IsNullOrEmpty(Convert.ToString(Value)))
                    {
                        result = "";
                    }
                    else
                    {
                        try
                        {
                            // Each case converts the current Value and assigns it back, so a
                            // successful check also rewrites the list as a single value of the
                            // target type. ByteArray and Image are reassigned unchanged, and types
                            // with no case here, TimeSpan among them, are left as they are.
                            switch (Type)
                            {
                                case CommonType.I1:
                                    Value = Convert.ToSByte(Value);
                                    break;
                                case CommonType.I2:
                                    Value = Convert.ToInt16(Value);
                                    break;
                                case CommonType.I4:
                                    Value = Convert.ToInt32(Value);
                                    break;
                                case CommonType.I8:
                                    Value = Convert.ToInt64(Value);
                                    break;
                                case CommonType.Ui1:
                                    Value = Convert.ToByte(Value);
                                    break;
                                case CommonType.Ui2:
                                    Value = Convert.ToUInt16(Value);
                                    break;
                                case CommonType.Ui4:
                                    Value = Convert.ToUInt32(Value);
                                    break;
                                case CommonType.Ui8:
                                    Value = Convert.ToUInt64(Value);
                                    break;
                                case CommonType.R4:
                                    Value = Convert.ToSingle(Value);
                                    break;
                                case CommonType.R8:
                                    Value = Convert.ToDouble(Value);
                                    break;
                                case CommonType.Bool:
                                    Value = Convert.ToBoolean(Value);
                                    break;
                                case CommonType.String:
                                    Value = Convert.ToString(Value);
                                    break;
                                case CommonType.WString:
                                    Value = Convert.ToString(Value);
                                    break;
                                case CommonType.DateTime:
                                    Value = Convert.ToDateTime(Value);
                                    break;
                                case CommonType.Guid:
                                    Value = new Guid(Value.ToString());
                                    break;
                                case CommonType.Binary:
                                    Value = Value;
                                    break;
                                case CommonType.Variant:
                                    Value = Value;
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            // The failure is matched by its message text. For example, with Type
                            // Int32 and Value "abc", Convert.ToInt32 throws a FormatException with
                            // this message, which gives "Value cannot be converted to
                            // System.Int32". Overflow and other failures return the exception's
                            // own message.
                            if (e.Message == "Input string was not in a correct format.")
                            {
                                result = String.Format("Value cannot be converted to {0}",
                                CommonTypeToClrType(Type).FullName);
                            }
                            else
                            {
                                result = e.Message;
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Maps a CommonType to the CLR type named in conversion error messages. ByteArray and
        /// Image map to object, and any member not listed falls back to int.
        /// </summary>
        private Type CommonTypeToClrType(CommonType commonType)
        {
            switch (commonType)
            {
                case CommonType.I1:
                    return typeof(SByte);
                case CommonType.I2:
                    return typeof(Int16);
                case CommonType.I4:
                    return typeof(Int32);
                case CommonType.I8:
                    return typeof(Int64);
                case CommonType.Ui1:
                    return typeof(Byte);
                case CommonType.Ui2:
                    return typeof(UInt16);
                case CommonType.Ui4:
                    return typeof(UInt32);
                case CommonType.Ui8:
                    return typeof(UInt64);
                case CommonType.R4:
                    return typeof(Single);
                case CommonType.R8:
                    return typeof(Double);
                case CommonType.Bool:
                    return typeof(Boolean);
                case CommonType.String:
                    return typeof(String);
                case CommonType.WString:
                    return typeof(String);
                case CommonType.DateTime:
                    return typeof(DateTime);
                case CommonType.Time:
                    return typeof(TimeSpan);
                case CommonType.Guid:
                    return typeof(Guid);
                case CommonType.Binary:
                    return typeof(object);
                case CommonType.Variant:
                    return typeof(object);
                default:
                    return typeof(int);
            }
        }
    }
}
