using System;
using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;

namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This is the class defined for sending the upload log request.
    /// </summary>
    [DataContract]
    public class DeployerUploadLogRequest : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the request.
        /// </summary>
        private const string USERID_STRING = "UserID";
        private const string FILENAME_STRING = "FileName";
        private const string GZIPCOMPRESSED_STRING = "GZIPCompressed";
        private const string FILECONTENT_STRING = "FileContent";
        /// <summary>
        /// The user id.
        /// </summary>
        private string m_sUserID;
        /// <summary>
        /// The file name.
        /// </summary>
        private string m_sFileName;
        /// <summary>
        /// The flag to indicate whether the file content is gzip compressed.
        /// </summary>
        private bool m_bGZIPCompressed;
        /// <summary>
        /// The file content.
        /// </summary>
        private byte[] m_aFileContent;

        /// <summary>
        /// This is the constructor of the request.
        /// </summary>
        public DeployerUploadLogRequest()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor of the request.
        /// </summary>
        /// <param name="sUserID">The user ID.</param>
        /// <param name="sFileName">The file name.</param>
        /// <param name="bGZIPCompressed">Whether the file content is GZIP compressed.</param>
        /// <param name="aFileContent">The file content.</param>
        public DeployerUploadLogRequest(string sUserID, string sFileName, bool bGZIPCompressed, byte[] aFileContent) :
            base()
        {
            m_sUserID = sUserID;
            m_sFileName = sFileName;
            // The flag only describes the content; this class neither compresses nor decompresses
            // it, so the caller must keep the two in step.
            m_bGZIPCompressed = bGZIPCompressed;
            m_aFileContent = aFileContent;
        }

        /// <summary>
        /// The property return the user ID.
        /// </summary>
        [DataMember]
        public string UserID
        {
            get
            {
                return (m_sUserID);
            }
            set
            {
                m_sUserID = value;
            }
        }

        /// <summary>
        /// The property return the file name.
        /// </summary>
        [DataMember]
        public string FileName
        {
            get
            {
                return (m_sFileName);
            }
            set
            {
                m_sFileName = value;
            }
        }

        /// <summary>
        /// The property indicates whether the file content is gzip compressed.
        /// </summary>
        [DataMember]
        public bool GZIPCompressed
        {
            get
            {
                return (m_bGZIPCompressed);
            }
            set
            {
                m_bGZIPCompressed = value;
            }
        }

        /// <summary>
        /// The property returns the file content.
        /// </summary>
        [DataMember]
        public byte[] FileContent
        {
            get
            {
                return (m_aFileContent);
            }
            set
            {
                m_aFileContent = value;
            }
        }

        /// <summary>
        /// This function format the message from XML format.
        /// </summary>
        /// <param name="reader">The XML reader to be accessed.</param>
        public override void fromXML(System.Xml.XmlReader reader)
        {
            m_sUserID = reader.ReadElementString(USERID_STRING);
            m_sFileName = reader.ReadElementString(FILENAME_STRING);
            // Elements are read in the same fixed order toXML writes them; reordering either
            // method breaks the round trip.
            m_bGZIPCompressed = Boolean.Parse(reader.ReadElementString(GZIPCOMPRESSED_STRING));
            // An empty FileContent element decodes to a zero-length array, so content that was
            // null when written comes back as an empty array, not null.
            m_aFileContent = Convert.FromBase64String(reader.ReadElementString(FILECONTENT_STRING));
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            writer.WriteElementString(USERID_STRING, m_sUserID);
            writer.WriteElementString(FILENAME_STRING, m_sFileName);
            writer.WriteElementString(GZIPCOMPRESSED_STRING, m_bGZIPCompressed.ToString());
            // Convert.ToBase64String throws on null, so null content is written as an empty
            // element instead.
            if (m_aFileContent != null)
            {
                writer.WriteElementString(FILECONTENT_STRING, Convert.ToBase64String(m_aFileContent));
            }
            else
            {
                writer.WriteElementString(FILECONTENT_STRING, String.Empty);
            }
        }
    }
}
