using System;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using System.Windows;
using System.Data.Common;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Xml.Serialization;
using System.IO;

namespace OSIsoft.Sql.Ui
{
    public class TransposeFunctionModel : INotifyPropertyChanged
    {
        public string TemplateName { get; private set; }
        public string Path { get; private set; }
        public string TransposeFunction { get; private set; }
        public bool CreateTVFTable { get; private set; }
        public bool IncludeSubtree { get; private set; }
        public bool ValueAsVariant { get; private set; }
        public string TVFToolTip { get; set; }
        public string TableToolTip { get; set; }
        public string TVFStatusImage { get; private set; }
        public string TableStatusImage { get; private set; }
        public string TVFStatus { get; set; }
        public string TableStatus { get; set; }

        //This parameterless constructor was added in order to perform the databinding that track the
        //successful/failed creation of the TVFs and SP tables.
        //This function is calling during the export process, so there is not succesful/fail status for the moment.
        //Then, we can assign the default value...
        public TransposeFunctionModel()
        {
            TVFStatus = "Null";
            TableStatus = "Null";
        }

        public TransposeFunctionModel(string templateName, string path, string transposeFunction, bool includeSubtree, bool createTVFTable, bool valueAsVariant)
        {
            this.TemplateName = templateName;
            this.Path = path;
            this.TransposeFunction = transposeFunction;
            this.CreateTVFTable = createTVFTable;
            this.IncludeSubtree = includeSubtree;
            this.ValueAsVariant = valueAsVariant;

            //There is no successful/failed status yet during the export process, so the default value is assigned.
            TVFStatus = "Null";
            TableStatus = "Null";
        }

        #region [INotifyPropertyChanged Members]

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }

    class TransposeFunctionViewModel
    {
        public ICollectionView TransposeFunctionModelCollection { get; private set; }
        public ICollectionView GroupedTransposeFunctions { get; private set; }

        public TransposeFunctionViewModel()
        {
        }

        /// <summary>
        /// Transposes List type to ICollectionView type. That enables databinding and filtering of the information in datagrid.
        /// Transpose functions are grouped by their transpose function name.
        /// </summary>
        /// <param name="transposeFunctionModelCollection"></param>
        internal void SetData(List<TransposeFunctionModel> transposeFunctionModelCollection)
        {
            this.TransposeFunctionModelCollection = CollectionViewSource.GetDefaultView(transposeFunctionModelCollection);
            GroupedTransposeFunctions = new ListCollectionView(transposeFunctionModelCollection);
            GroupedTransposeFunctions.GroupDescriptions.Add(new PropertyGroupDescription("TransposeFunction"));
        }
    }
}
