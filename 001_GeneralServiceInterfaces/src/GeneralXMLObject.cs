using System;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace GeneralServiceInterfaces
{
	/// <summary>
	/// base class for all XML objects used by our applications
	/// </summary>
	[DataContract]
	public class GeneralXMLObject
	{
		// constants
		private const string ROW_STRING = "Row";
		// fields
		private int             m_iID;
		/// <summary>
		/// get/set the message ID
		/// </summary>
		public int ID
		{
			set { m_iID = value; }
			get { return m_iID; }
		}
		/// <summary>
		/// get the time the message was first created
		/// </summary>
		public DateTime MessageCreationTime
		{
			// Creation time has no setter; it is set to the local clock when the object is
			// constructed.
			get { return m_dtCreateTime; }
		}
		/// <summary>
		/// get/set the time the message passed through the web-service call
		/// </summary>
		public DateTime MessageArrivalTime
		{
			get { return m_dtArrivalTime; }
			set { m_dtArrivalTime = value; }
		}
		public DateTime MessageFinishedProcessingTime
		{
			get { return m_dtFinishedProcessingTime; }
			set { m_dtFinishedProcessingTime = value; }
		}
		/// <summary>
		/// get/set the sender
		/// </summary>
		public string SenderDesc
		{
			set { m_sSrcApp = value;  }
			get { return m_sSrcApp; }
		}
		/// <summary>
		/// get/set the receiver
		/// </summary>
		public string ReceiverDesc
		{
			set { m_sDestApp = value;  }
			get { return m_sDestApp; }
		}
		/// <summary>
		/// Returns zero unless a derived class overrides it.
		/// </summary>
		public virtual int MessageNumber
		{
			get { return 0; }
		}

		//
		// virtual methods
		//
		public virtual void fromXML(XmlReader reader) { }
		public virtual void toXML(XmlWriter writer) { }

		/// <summary>
		/// helper functions
		/// </summary>
		/// <param name="writer">target XML writer</param>
		/// <param name="dsData">dataset</param>
		public void DataSetToXML(XmlWriter writer, DataSet dsData)
		{
			// Null, table-less or row-less data writes nothing at all, so the reader side gets no
			// Row elements and returns an empty table.
			if(dsData != null && dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
			{
				// loop through all rows
				foreach(DataRow row in dsData.Tables[0].Rows)
				{
					writer.WriteStartElement(ROW_STRING);
					for(int i=0; i<dsData.Tables[0].Columns.Count; i++)
					{
						// DBNull is written as an empty element, so on reading back it becomes an
						// empty string, not null.
						if(row.IsNull(i) == true)
						{
							writer.WriteElementString(dsData.Tables[0].Columns[i].ColumnName, String.Empty);
						}
						else
						{
							writer.WriteElementString(dsData.Tables[0].Columns[i].ColumnName, row[i].ToString());
						}
					}
					writer.WriteEndElement();
				}
			}
		}
		/// <summary>
		/// read an XML fragment in and put it into a dataset corresponding to the passed table name.
		/// </summary>
		/// <param name="reader">target XML fragment</param>
		/// <returns>dataset object</returns>
		public DataSet XMLToDataSet(string sTableName, XmlReader reader)
		{
			DataSet ds = new DataSet();
			DataTable t = ds.Tables.Add(sTableName);
			bool bColAdd = true;
			// Stops at the first element not named Row; no rows give a table with no columns.
			while (reader.IsStartElement(ROW_STRING) == true)
			{
				reader.ReadStartElement();
				DataRow row = t.NewRow();
				// MoveToContent skips whitespace between the elements of an indented fragment
				while (reader.MoveToContent().Equals(XmlNodeType.EndElement) != true)
				{
					// check to see if we are adding the element
					if (bColAdd == true)
					{
						// Columns are created only from the first Row, all typed as string; a
						// later row naming an unknown column throws on the indexer below.
						t.Columns.Add(reader.Name, typeof(System.String));
					}
					string sColName = reader.Name;
                    // ReadElementString moves past the element, which advances the inner loop; a
                    // child with nested elements throws here.
                    row[sColName] = reader.ReadElementString(); 
				}
				t.Rows.Add(row);
				bColAdd = false;
				reader.ReadEndElement();
			}
			return ds;
		}

		//
		// data
		//
		private DateTime m_dtCreateTime = DateTime.Now;
        private DateTime m_dtArrivalTime = DateTime.Now;
        /// <summary>
        /// MinValue marks that processing has not finished yet.
        /// </summary>
        private DateTime m_dtFinishedProcessingTime = DateTime.MinValue;
        private string m_sSrcApp = String.Empty;
		private string m_sDestApp = String.Empty;
	}
}
