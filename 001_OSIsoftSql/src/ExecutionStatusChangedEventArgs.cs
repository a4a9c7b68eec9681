/*
 * Event data carrying a single execution-status flag, set at construction and read-only.
 */
using System;

namespace OSIsoft.Sql
{
    public class ExecutionStatusChangedEventArgs : EventArgs
    {
        private bool executionStatus;

        public bool ExecutionStatus
        {
            get { return executionStatus; }
        }

        public ExecutionStatusChangedEventArgs(bool executionStatus)
        {
            this.executionStatus = executionStatus;
        }
    }
}
