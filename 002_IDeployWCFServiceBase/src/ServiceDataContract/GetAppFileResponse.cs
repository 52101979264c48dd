using System;
using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;

namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This is the class defined for receiving the application file response.
    /// </summary>
    [DataContract]
    public class GetAppFileResponse : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the response.
        /// </summary>
        private const string RESULT_STRING = "Result";
        private const string FILECONTENT_STRING = "FileContent";
        private const string FILEEND_STRING = "FileEnd";
        private const string GZIPCOMPRESSED_STRING = "GZIPCompressed";
        private const string ERRORINFO_STRING = "ErrorInfo";
        /// <summary>
        /// The flag to indicate whether the operation is OK.
        /// </summary>
        private bool m_bResult;
        /// <summary>
        /// The byte array of the file split.
        /// </summary>
        private byte[] m_aFileContent;
        /// <summary>
        /// The flag indicates whether the file transfer finishes.
        /// </summary>
        private bool m_bFileEnd;
        /// <summary>
        /// The flag indicates whether the file is gzip compressed.
        /// </summary>
        private bool m_bGZIPCompressed;
        /// <summary>
        /// The error message.
        /// </summary>
        private string m_sErrorInfo;

        /// <summary>
        /// This is the constructor of the response.
        /// </summary>
        public GetAppFileResponse()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor of the message.
        /// </summary>
        /// <param name="bResult">The operation result.</param>
        /// <param name="aFileContent">The byte array of the file split.</param>
        /// <param name="bFileEnd">The flag indicates whether the file transfer finishes.</param>
        /// <param name="bGZIPCompressed">The flag indicates whether the file is gzip compressed.</param>
        /// <param name="sErrorInfo">The error message.</param>
        public GetAppFileResponse(bool bResult, byte[] aFileContent, bool bFileEnd, bool bGZIPCompressed, string sErrorInfo)
            : base()
        {
            // Every field is stored as given; no consistency is checked between Result, FileEnd
            // and the content.
            m_bResult = bResult;
            m_aFileContent = aFileContent;
            m_bFileEnd = bFileEnd;
            m_bGZIPCompressed = bGZIPCompressed;
            m_sErrorInfo = sErrorInfo;
        }

        /// <summary>
        /// The property returns the operation result.
        /// </summary>
        [DataMember]
        public bool Result
        {
            get
            {
                return (m_bResult);
            }
            set
            {
                m_bResult = value;
            }
        }

        /// <summary>
        /// The property returns the byte array of the file split.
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
        /// The flag indicates whether the file transfer finishes.
        /// </summary>
        [DataMember]
        public bool FileEnd
        {
            get
            {
                return (m_bFileEnd);
            }
            set
            {
                m_bFileEnd = value;
            }
        }

        /// <summary>
        /// The property indicates whether the file is gzip compressed.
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
        /// The property returns the error message.
        /// </summary>
        [DataMember]
        public string ErrorInfo
        {
            get
            {
                return (m_sErrorInfo);
            }
            set
            {
                m_sErrorInfo = value;
            }
        }

        /// <summary>
        /// This function format the message from XML format.
        /// </summary>
        /// <param name="reader">The XML reader to be accessed.</param>
        public override void fromXML(System.Xml.XmlReader reader)
        {
            m_bResult = Boolean.Parse(reader.ReadElementString(RESULT_STRING));
            // An empty FileContent element decodes to a zero-length array, so a null chunk reads
            // back as empty.
            m_aFileContent = Convert.FromBase64String(reader.ReadElementString(FILECONTENT_STRING));
            m_bFileEnd = Boolean.Parse(reader.ReadElementString(FILEEND_STRING));
            // GZIPCompressed only labels the chunk; decompression is left to the receiver.
            m_bGZIPCompressed = Boolean.Parse(reader.ReadElementString(GZIPCOMPRESSED_STRING));
            m_sErrorInfo = reader.ReadElementString(ERRORINFO_STRING);
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            writer.WriteElementString(RESULT_STRING, m_bResult.ToString());
            // Convert.ToBase64String throws on null, so a missing chunk is written as an empty
            // element.
            if (m_aFileContent != null)
            {
                writer.WriteElementString(FILECONTENT_STRING, Convert.ToBase64String(m_aFileContent));
            }
            else
            {
                writer.WriteElementString(FILECONTENT_STRING, string.Empty);
            }
            // FileEnd tells the client whether to request another chunk at the next StartPos.
            writer.WriteElementString(FILEEND_STRING, m_bFileEnd.ToString());
            writer.WriteElementString(GZIPCOMPRESSED_STRING, m_bGZIPCompressed.ToString());
            writer.WriteElementString(ERRORINFO_STRING, m_sErrorInfo);
        }
    }
}
