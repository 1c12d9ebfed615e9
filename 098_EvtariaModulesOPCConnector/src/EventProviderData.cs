using System;
using System.Data;

namespace Evtaria.Modules.OPCConnector
{
    /// <summary>
    /// The event parameters of an event provider and the values that its policies test them
    /// against (tables EventParameters and EventParameterValues), as the classic OPC service
    /// reads them for its connectors.
    /// </summary>
    public class EventProviderData : DataSet
    {
        public class EventParametersRow : DataRow
        {
            internal EventParametersRow(DataRowBuilder builder) : base(builder) { }

            public int ID { get { return (int)this["ID"]; } }

            /// <summary>
            /// Null when the column holds no name.
            /// </summary>
            public string Name { get { return this["Name"] as string; } }

            public int ProviderID { get { return (int)this["ProviderID"]; } }
        }

        public class EventParameterValuesRow : DataRow
        {
            internal EventParameterValuesRow(DataRowBuilder builder) : base(builder) { }

            public int ID { get { return (int)this["ID"]; } }

            public int ParameterID { get { return (int)this["ParameterID"]; } }

            public string Value { get { return this["Value"] as string; } }

            public int Options { get { return (int)this["Options"]; } }
        }

        public class EventParametersDataTable : TypedTableBase<EventParametersRow>
        {
            public EventParametersDataTable() : base()
            {
                TableName = "EventParameters";
                DataColumn colID = Columns.Add("ID", typeof(int));
                Columns.Add("Name", typeof(string));
                Columns.Add("ProviderID", typeof(int));
                PrimaryKey = new DataColumn[] { colID };
            }

            /// <summary>
            /// Null when no parameter has that ID.
            /// </summary>
            public EventParametersRow FindByID(int nID)
            {
                return (EventParametersRow)Rows.Find(nID);
            }

            protected override Type GetRowType() { return typeof(EventParametersRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EventParametersRow(builder); }
        }

        public class EventParameterValuesDataTable : TypedTableBase<EventParameterValuesRow>
        {
            public EventParameterValuesDataTable() : base()
            {
                TableName = "EventParameterValues";
                DataColumn colID = Columns.Add("ID", typeof(int));
                Columns.Add("ParameterID", typeof(int));
                Columns.Add("Value", typeof(string));
                Columns.Add("Options", typeof(int));
                PrimaryKey = new DataColumn[] { colID };
            }

            protected override Type GetRowType() { return typeof(EventParameterValuesRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EventParameterValuesRow(builder); }
        }
    }
}
