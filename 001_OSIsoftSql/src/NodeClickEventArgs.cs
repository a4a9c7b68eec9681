/*
 * Event data for a schema-explorer menu click: a copy of the clicked node's tag and the names
 * gathered from its children. Either may be null, for example when the menu item had no node
 * bound.
 */
using System;

namespace OSIsoft.Sql
{
    public class NodeClickEventArgs : EventArgs
    {
        private NodeTag nodeTag;
        private String[] parameters;

        public NodeTag NodeTag
        {
            get { return nodeTag; }
        }

        public String[] Parameters
        {
            get { return parameters; }
        }

        public NodeClickEventArgs(NodeTag nodeTag, String[] parameters)
        {
            this.nodeTag = nodeTag;
            this.parameters = parameters;
        }
    }
}
