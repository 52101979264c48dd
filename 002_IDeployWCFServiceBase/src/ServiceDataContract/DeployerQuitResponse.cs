using System;
using System.Linq;
using GeneralServiceInterfaces;
using System.Xml;
using System.Runtime.Serialization;

namespace IDeployWCFServiceBase.ServiceDataContract
{
    /// <summary>
    /// This is the class defined for receiving the deployer quiting response.
    /// </summary>
    [DataContract]
    public class DeployerQuitResponse : GeneralXMLObject
    {
        /// <summary>
        /// The fields used to format the response.
        /// </summary>
        private const string RESULT_STRING = "Result";
        /// <summary>
        /// The flag to indicate whether the operation is OK.
        /// </summary>
        private bool m_bResult;

        /// <summary>
        /// This is the constructor of the response.
        /// </summary>
        public DeployerQuitResponse()
            : base()
        {
        }

        /// <summary>
        /// This is the constructor of the message.
        /// </summary>
        /// <param name="bResult">The operateion result.</param>
        public DeployerQuitResponse(bool bResult) :
            base()
        {
            // The parameterless constructor leaves the result false.
            m_bResult = bResult;
        }

        /// <summary>
        /// The property indicates the operation result.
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
        /// This function format the message from XML format.
        /// </summary>
        /// <param name="reader">The XML reader to be accessed.</param>
        public override void fromXML(System.Xml.XmlReader reader)
        {
            // Boolean.Parse accepts only "True" or "False" in any case, with surrounding white
            // space allowed; any other text throws a FormatException.
            m_bResult = Boolean.Parse(reader.ReadElementString(RESULT_STRING));
        }

        /// <summary>
        /// This function format the message into XML format.
        /// </summary>
        /// <param name="writer">The XML writer to be accessed.</param>
        public override void toXML(System.Xml.XmlWriter writer)
        {
            // bool.ToString writes "True" or "False", which Boolean.Parse in fromXML reads back.
            writer.WriteElementString(RESULT_STRING, m_bResult.ToString());
        }
    }
}
