using System;
using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;

namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This is the calss defined for receiving the upload log response.
    /// </summary>
    [DataContract]
    public class DeployerUploadLogResponse : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the response.
        /// </summary>
        private const string RESULT_STRING = "Result";
        private const string FILENAME_STRING = "FileName";
        private const string ERRORINFO_STRING = "ErrorInfo";
        /// <summary>
        /// The flag indicates whether the operation is OK.
        /// </summary>
        private bool m_bResult;
        /// <summary>
        /// The file name.
        /// </summary>
        private string m_sFileName;
        /// <summary>
        /// The error message.
        /// </summary>
        private string m_sErrorInfo;

        /// <summary>
        /// This is the constructor of the response.
        /// </summary>
        public DeployerUploadLogResponse()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor of the message.
        /// </summary>
        /// <param name="bResult">The operation result.</param>
        /// <param name="sFileName">The file name.</param>
        /// <param name="sErrorInfo">The error information.</param>
        public DeployerUploadLogResponse(bool bResult, string sFileName, string sErrorInfo) :
            base()
        {
            // The file name echoes the uploaded log so the caller can tell which upload the result
            // belongs to.
            m_bResult = bResult;
            m_sFileName = sFileName;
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
        /// This property returns the file name.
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
        /// The property returns the error information.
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
            // The element order here must match toXML exactly: Result, FileName, ErrorInfo.
            m_bResult = Boolean.Parse(reader.ReadElementString(RESULT_STRING));
            m_sFileName = reader.ReadElementString(FILENAME_STRING);
            m_sErrorInfo = reader.ReadElementString(ERRORINFO_STRING);
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            writer.WriteElementString(RESULT_STRING, m_bResult.ToString());
            writer.WriteElementString(FILENAME_STRING, m_sFileName);
            // A null error text is written as an empty element and reads back as an empty string.
            writer.WriteElementString(ERRORINFO_STRING, m_sErrorInfo);
        }
    }
}
