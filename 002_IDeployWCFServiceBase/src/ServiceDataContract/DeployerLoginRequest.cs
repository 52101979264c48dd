using System;
using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;

namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This is the class defined for deployer login request.
    /// </summary>
    [DataContract]
    public class DeployerLoginRequest : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the request.
        /// </summary>
        private const string USERNAME_STRING = "UserName";
        private const string PASSWORD_STRING = "Password";
        private const string APPLICATION_STRING = "Application";
        private const string NETWORKID_STRING = "NetworkID";
        private const string VERSION_STRING = "Version";
        private const string CALLBACK_STRING = "Callback";
        private const string PERSISTENT_STRING = "Persistent";
        /// <summary>
        /// The user name used to connect to the server.
        /// </summary>
        private string m_sUserName;
        /// <summary>
        /// The password used to login.
        /// </summary>
        private string m_sPassword;
        /// <summary>
        /// The application point to login.
        /// </summary>
        private string m_sApplication;
        /// <summary>
        /// The network id.
        /// </summary>
        private string m_sNetworkID;
        /// <summary>
        /// The current version.
        /// </summary>
        private string m_sVersion;
        /// <summary>
        /// Whether is callback channel.
        /// </summary>
        private bool m_bCallbackChannel;
        /// <summary>
        /// Whether is a persitent channel.
        /// </summary>
        private bool m_bPersistentChannel;

        /// <summary>
        /// This is the constructor of the request.
        /// </summary>
        public DeployerLoginRequest()
            : base()
        {

        }

        /// <summary>
        /// This is the constructor of the request.
        /// </summary>
        /// <param name="sUserName">The user name.</param>
        /// <param name="sPassword">The password.</param>
        /// <param name="sApplication">The application.</param>
        /// <param name="sNetworkID">The network id.</param>
        /// <param name="sVersion">The current version.</param>
        /// <param name="bCallbackChannel">Whether is callback channel.</param>
        /// <param name="bPersistentChannel">Whether is persistent channel.</param>
        public DeployerLoginRequest(string sUserName, string sPassword, string sApplication, string sNetworkID, string sVersion, bool bCallbackChannel, bool bPersistentChannel) :
            base()
        {
            // No argument is checked here; null strings are later written as empty elements.
            m_sUserName = sUserName;
            m_sPassword = sPassword;
            m_sApplication = sApplication;
            m_sNetworkID = sNetworkID;
            m_sVersion = sVersion;
            m_bCallbackChannel = bCallbackChannel;
            m_bPersistentChannel = bPersistentChannel;
        }

        /// <summary>
        /// The user name to connect.
        /// </summary>
        [DataMember]
        public string UserName
        {
            get
            {
                return (m_sUserName);
            }
            set
            {
                m_sUserName = value;
            }
        }

        /// <summary>
        /// The password used to connect.
        /// </summary>
        [DataMember]
        public string Password
        {
            get
            {
                return (m_sPassword);
            }
            set
            {
                m_sPassword = value;
            }
        }

        /// <summary>
        /// The application.
        /// </summary>
        [DataMember]
        public string Application
        {
            get
            {
                return (m_sApplication);
            }
            set
            {
                m_sApplication = value;
            }
        }

        /// <summary>
        /// The network element ID.
        /// </summary>
        [DataMember]
        public string NetworkID
        {
            get
            {
                return (m_sNetworkID);
            }
            set
            {
                m_sNetworkID = value;
            }
        }

        /// <summary>
        /// The version of the file.
        /// </summary>
        [DataMember]
        public string Version
        {
            get
            {
                return (m_sVersion);
            }
            set
            {
                m_sVersion = value;
            }
        }

        /// <summary>
        /// Whether is callback channel.
        /// </summary>
        [DataMember]
        public bool CallbackChannel
        {
            get
            {
                return (m_bCallbackChannel);
            }
            set
            {
                m_bCallbackChannel = value;
            }
        }

        /// <summary>
        /// Whether is a persistent channel.
        /// </summary>
        [DataMember]
        public bool PersistentChannel
        {
            get
            {
                return (m_bPersistentChannel);
            }
            set
            {
                m_bPersistentChannel = value;
            }
        }

        /// <summary>
        /// This function format the message from XML format.
        /// </summary>
        /// <param name="reader">The XML reader to be accessed.</param>
        public override void fromXML(System.Xml.XmlReader reader)
        {
            // Fields are read in the same order toXML writes them; ReadElementString throws if the
            // next element has another name.
            m_sUserName = reader.ReadElementString(USERNAME_STRING);
            m_sPassword = reader.ReadElementString(PASSWORD_STRING);
            // This overload also requires an empty namespace URI; the other fields use the
            // name-only overload, which does not check the namespace.
            m_sApplication = reader.ReadElementString(APPLICATION_STRING, string.Empty);
            m_sNetworkID = reader.ReadElementString(NETWORKID_STRING);
            m_sVersion = reader.ReadElementString(VERSION_STRING);
            // Both channel flags must be "True" or "False" text, or Boolean.Parse throws a
            // FormatException.
            m_bCallbackChannel = Boolean.Parse(reader.ReadElementString(CALLBACK_STRING));
            m_bPersistentChannel = Boolean.Parse(reader.ReadElementString(PERSISTENT_STRING));
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            writer.WriteElementString(USERNAME_STRING, m_sUserName);
            // The password is written as plain element text; this class neither hashes nor
            // encrypts it.
            writer.WriteElementString(PASSWORD_STRING, m_sPassword);
            writer.WriteElementString(APPLICATION_STRING, m_sApplication);
            writer.WriteElementString(NETWORKID_STRING, m_sNetworkID);
            writer.WriteElementString(VERSION_STRING, m_sVersion);
            writer.WriteElementString(CALLBACK_STRING, m_bCallbackChannel.ToString());
            writer.WriteElementString(PERSISTENT_STRING, m_bPersistentChannel.ToString());
        }
    }
}
