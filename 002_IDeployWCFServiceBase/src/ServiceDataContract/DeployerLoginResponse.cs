using System;
using System.Collections.Generic;
using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;


namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This class represents the information of application files.
    /// </summary>
    [Serializable]
    public class ApplicationFileInfo
    {
        /// <summary>
        /// The fields used to format the response.
        /// </summary>
        private const string NAME_STRING = "Name";
        private const string VERSION_STRING = "Version";
        private const string HASH_STRING = "Hash";
        private const string FILELENGTH_STRING = "FileLength";
        /// <summary>
        /// The file name.
        /// </summary>
        private string m_sName;
        /// <summary>
        /// The file version.
        /// </summary>
        private string m_sVersionID;
        /// <summary>
        /// The file hash.
        /// </summary>
        private byte[] m_aHash;
        /// <summary>
        /// The size of the file.
        /// </summary>
        private long m_lFileLength;

        /// <summary>
        /// This is the constructor of the response.
        /// </summary>
        public ApplicationFileInfo()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor of the message.
        /// </summary>
        /// <param name="sName">The name of the file.</param>
        /// <param name="sVersionID">The version of the file.</param>
        /// <param name="aHash">The hash of the file.</param>
        /// <param name="lFileLength">The length of the file.</param>
        public ApplicationFileInfo(string sName, string sVersionID, byte[] aHash, long lFileLength) :
            base()
        {
            // Name and VersionID have no setters, so they can be set only here or by fromXML.
            m_sName = sName;
            m_sVersionID = sVersionID;
            m_aHash = aHash;
            m_lFileLength = lFileLength;
        }

        /// <summary>
        /// This property returns the filename.
        /// </summary>
        public string Name
        {
            get
            {
                return (m_sName);
            }
        }

        /// <summary>
        /// This property returns the file version.
        /// </summary>
        public string VersionID
        {
            get
            {
                return (m_sVersionID);
            }
        }

        /// <summary>
        /// This property returns the file hash.
        /// </summary>
        public byte[] Hash
        {
            get
            {
                return (m_aHash);
            }
            set
            {
                m_aHash = value;
            }
        }

        /// <summary>
        /// This property returns the length of the file.
        /// </summary>
        public long FileLength
        {
            get
            {
                return (m_lFileLength);
            }
            set
            {
                m_lFileLength = value;
            }
        }


        /// <summary>
        /// This function format the message from XML format.
        /// </summary>
        /// <param name="reader">The XML reader to be accessed.</param>
        public void fromXML(System.Xml.XmlReader reader)
        {
            m_sName = reader.ReadElementString(NAME_STRING);
            m_sVersionID = reader.ReadElementString(VERSION_STRING);
            // An empty Hash element decodes to a zero-length array, so a null hash comes back as
            // an empty array.
            m_aHash = Convert.FromBase64String(reader.ReadElementString(HASH_STRING));
            // ReadElementContentAsLong requires an empty namespace and text that parses as a long;
            // it throws otherwise.
            m_lFileLength = reader.ReadElementContentAsLong(FILELENGTH_STRING, String.Empty);
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public void toXML(System.Xml.XmlWriter writer)
        {
            writer.WriteElementString(NAME_STRING, m_sName);
            writer.WriteElementString(VERSION_STRING, m_sVersionID);
            // Convert.ToBase64String throws on null, so a missing hash is written as an empty
            // element.
            if (m_aHash != null)
            {
                writer.WriteElementString(HASH_STRING, Convert.ToBase64String(m_aHash));
            }
            else
            {
                writer.WriteElementString(HASH_STRING, string.Empty);
            }
            // long.ToString uses the current culture; for integers this gives plain digits that
            // the reader parses back.
            writer.WriteElementString(FILELENGTH_STRING, m_lFileLength.ToString());
        }
    }

    /// <summary>
    /// This is the class defined for receiving the deployer login response.
    /// </summary>
    [DataContract]
    public class DeployerLoginResponse : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the response.
        /// </summary>
        private const string RESULT_STRING = "Result";
        private const string USERID_STRING = "UserID";
        private const string ERRORINFO_STRING = "ErrorInfo";
        private const string APPLICATIONFILEINFO_STRING = "AppFileInfo";
        /// <summary>
        /// The flag to indicate whether the login is success.
        /// </summary>
        private bool m_bResult;
        /// <summary>
        /// The user id.
        /// </summary>
        private string m_sUserID;
        /// <summary>
        /// The error message.
        /// </summary>
        private string m_sErrorInfo;
        /// <summary>
        /// The files information.
        /// </summary>
        private List<ApplicationFileInfo> m_listFilesInfo;

        /// <summary>
        /// This is the constructor of the response.
        /// </summary>
        public DeployerLoginResponse()
            : base()
        {

        }

        /// <summary>
        /// This is the constructor of the message.
        /// </summary>
        /// <param name="bResult">The operation result.</param>
        /// <param name="sUserID">The user id.</param>
        /// <param name="sErrorInfo">The error information.</param>
        /// <param name="listFilesInfo">The files information.</param>
        public DeployerLoginResponse(bool bResult, string sUserID, string sErrorInfo, List<ApplicationFileInfo> listFilesInfo) :
            base()
        {
            m_bResult = bResult;
            m_sUserID = sUserID;
            m_sErrorInfo = sErrorInfo;
            // The list is stored as given, so later changes by the caller show in this response.
            m_listFilesInfo = listFilesInfo;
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
        /// The property returns the user id.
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
        /// The property returns the files information.
        /// </summary>
        [DataMember]
        public List<ApplicationFileInfo> FilesInfo
        {
            get
            {
                return (m_listFilesInfo);
            }
            set
            {
                m_listFilesInfo = value;
            }
        }

        /// <summary>
        /// This function format the message from XML format.
        /// </summary>
        /// <param name="reader">The XML reader to be accessed.</param>
        public override void fromXML(System.Xml.XmlReader reader)
        {
            // The list is replaced on each call, so a reread never appends to entries from an
            // earlier read.
            m_listFilesInfo = new List<ApplicationFileInfo>();
            m_bResult = Boolean.Parse(reader.ReadElementString(RESULT_STRING));
            m_sUserID = reader.ReadElementString(USERID_STRING);
            m_sErrorInfo = reader.ReadElementString(ERRORINFO_STRING);
            // Zero or more AppFileInfo elements may follow ErrorInfo; the loop stops at the first
            // element with another name or at the end of the parent.
            while (reader.IsStartElement(APPLICATIONFILEINFO_STRING))
            {
                ApplicationFileInfo oAppInfo = new ApplicationFileInfo();
                // Moves past the AppFileInfo start tag so the child elements are read by
                // ApplicationFileInfo.fromXML.
                reader.Read();
                oAppInfo.fromXML(reader);
                m_listFilesInfo.Add(oAppInfo);
                // Consumes the closing AppFileInfo tag so IsStartElement then sees the next
                // sibling.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            writer.WriteElementString(RESULT_STRING, m_bResult.ToString());
            writer.WriteElementString(USERID_STRING, m_sUserID);
            writer.WriteElementString(ERRORINFO_STRING, m_sErrorInfo);
            // A null list writes no AppFileInfo elements and reads back as an empty list, not
            // null.
            if (m_listFilesInfo != null)
            {
                foreach (ApplicationFileInfo oAppInfo in FilesInfo)
                {
                    writer.WriteStartElement(APPLICATIONFILEINFO_STRING);
                    oAppInfo.toXML(writer);
                    writer.WriteEndElement();
                }
            }
        }
    }
}
