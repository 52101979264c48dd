using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;

namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This is the class defined for sending the deployer quiting request.
    /// </summary>
    [DataContract]
    public class DeployerQuitRequest : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the request.
        /// </summary>
        private const string USERID_STRING = "UserID";
        /// <summary>
        /// The user ID.
        /// </summary>
        private string m_sUserID;

        /// <summary>
        /// This is the constructor of the request.
        /// </summary>
        public DeployerQuitRequest()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor of the message.
        /// </summary>
        /// <param name="sUserID">The user id.</param>
        public DeployerQuitRequest(string sUserID) :
            base()
        {
            // The user ID is the one returned in DeployerLoginResponse.
            m_sUserID = sUserID;
        }

        /// <summary>
        /// This property returns the user id.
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
        /// This function format the message from XML format.
        /// </summary>
        /// <param name="reader">The XML reader to be accessed.</param>
        public override void fromXML(System.Xml.XmlReader reader)
        {
            // The reader must be positioned on the UserID element; ReadElementString throws an
            // XmlException if the current element has another name.
            m_sUserID = reader.ReadElementString(USERID_STRING);
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            // A null user ID is written as an empty element, so it reads back as an empty string
            // rather than null.
            writer.WriteElementString(USERID_STRING, m_sUserID);
        }
    }
}
