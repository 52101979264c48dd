using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;

namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This is the class defined for getting new application request.
    /// </summary>
    [DataContract]
    public class GetAppFileRequest : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the request.
        /// </summary>
        private const string USERID_STRING = "UserID";
        private const string FILENAME_STRING = "FileName";
        private const string STARTPOS_STRING = "StartPos";
        /// <summary>
        /// The user id returned from the DeployerLoginResponse.
        /// </summary>
        private string m_sUserID;
        /// <summary>
        /// The request file name.
        /// </summary>
        private string m_sFileName;
        /// <summary>
        /// The start position from which the file split returns.
        /// </summary>
        private int m_iStartPos;

        /// <summary>
        /// This is the constructor of the request.
        /// </summary>
        public GetAppFileRequest()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor of the message.
        /// </summary>
        /// <param name="sUserID">The user id returned from the DeployerLoginResponse.</param>
        /// <param name="sFileName">The request file name.</param>
        /// <param name="iStartPos">The start position from which the file split returns.</param>
        public GetAppFileRequest(string sUserID, string sFileName, int iStartPos) :
            base()
        {
            m_sUserID = sUserID;
            m_sFileName = sFileName;
            // StartPos is an int, so it can address at most int.MaxValue (2,147,483,647) bytes
            // into a file.
            m_iStartPos = iStartPos;
        }

        /// <summary>
        /// The property returns the user id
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
        /// The property returns the request file name.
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
        /// The property returns the start position of the split file.
        /// </summary>
        [DataMember]
        public int StartPos
        {
            get
            {
                return (m_iStartPos);
            }
            set
            {
                m_iStartPos = value;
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
            // StartPos must be an integer with an empty namespace; ReadElementContentAsInt throws
            // otherwise.
            m_iStartPos = reader.ReadElementContentAsInt(STARTPOS_STRING, string.Empty);
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            writer.WriteElementString(USERID_STRING, m_sUserID);
            writer.WriteElementString(FILENAME_STRING, m_sFileName);
            // int.ToString gives plain digits that ReadElementContentAsInt parses back.
            writer.WriteElementString(STARTPOS_STRING, m_iStartPos.ToString());
        }
    }
}
