/*
 * Event data that carries a single NodeTag, set by the constructor and read-only.
 */
using System;

namespace OSIsoft.Sql
{
    public class NodeTagEventArgs : EventArgs
    {
        private NodeTag nodeTag;

        public NodeTag NodeTag
        {
            get { return nodeTag; }
        }

        public NodeTagEventArgs(NodeTag nodeTag)
        {
            this.nodeTag = nodeTag;
        }  
    }
}
