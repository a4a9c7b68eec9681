/*
 * Describes one connection as a plain mutable record: the Guid of the sink designer item plus the
 * orientation of the connector at each end, with no validation on any value.
 */
using System;
using System.Windows;


namespace OSIsoft.Sql.Ui.Detail
{
    public class ConnectionAdapter
    {
        Guid sinkDesignerItemGuid;
        ConnectorOrientation sourceConnectorOrientation;
        ConnectorOrientation sinkConnectorOrientation;

        public Guid SinkDesignerItemGuid
        {
            get { return sinkDesignerItemGuid; }
            set { sinkDesignerItemGuid = value; }
        }
        

        public ConnectorOrientation SourceConnectorOrientation
        {
            get { return sourceConnectorOrientation; }
            set { sourceConnectorOrientation = value; }
        }
        public ConnectorOrientation SinkConnectorOrientation
        {
            get { return sinkConnectorOrientation; }
            set { sinkConnectorOrientation = value; }
        }
        /// <summary>
        /// Copies the three arguments straight into the fields.
        /// </summary>
        public ConnectionAdapter(Guid sinkDesignerItemGuid, ConnectorOrientation sourceConnectorOrientation, ConnectorOrientation sinkConnectorOrientation){
            this.sinkDesignerItemGuid=sinkDesignerItemGuid;
            this.sourceConnectorOrientation=sourceConnectorOrientation;
            this.sinkConnectorOrientation=sinkConnectorOrientation;
        }
        /// <summary>
        /// Leaves all three fields at their type defaults until the property setters assign them.
        /// </summary>
        public ConnectionAdapter(){
        }
    }
}
