/*
 * Event data carrying whether the result pane is visible, set at construction and read-only.
 */
using System;

namespace OSIsoft.Sql
{
    public class ResultPaneVisibleChangedEventArgs : EventArgs
    {
        private bool resultPaneVisible;

        public bool ResultPaneVisible
        {
            get { return resultPaneVisible; }
        }

        public ResultPaneVisibleChangedEventArgs(bool resultPaneVisible)
        {
            this.resultPaneVisible = resultPaneVisible;
        }       
    }
}
