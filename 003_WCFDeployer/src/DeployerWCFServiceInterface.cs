/*
 * Holds one process-wide client connection to the deployer service over net.tcp, which the login
 * and main forms reach through Instance. Init connects to the "Endpoint" app setting and
 * initBackup to a given address. Both rebuild the factory and channel through setup, which first
 * calls Dispose to close any earlier pair. Callers then use the proxy from
 * IDeployerWCFServiceClient, and UserID carries the identifier returned at login so later calls
 * can send it. A fault on the channel is recorded once in m_dtConnectionLostTime.
 */
using System;
using IDeployWCFServiceBase;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Configuration;
using System.IO;
using System.Reflection;
using WCFDeployer.Log;

namespace WCFDeployer
{
    public class DeployerWCFServiceInterface:IDisposable
    {
        /// <summary>
        /// Created eagerly when the type is first used, and the private constructor keeps this the
        /// only instance.
        /// </summary>
        private static DeployerWCFServiceInterface m_oInstance = new DeployerWCFServiceInterface();

        private ChannelFactory<IDeployerWCFServiceBase> m_cf;
        private IDeployerWCFServiceBase m_oIDeployerWCFServiceClient;
        /// <summary>
        /// MinValue means no fault has been seen yet.
        /// </summary>
        private DateTime m_dtConnectionLostTime = DateTime.MinValue;
        private string m_sClientID = "";

        private DeployerWCFServiceInterface()
        {
        }

        //
        // Instance
        //
        public static DeployerWCFServiceInterface Instance
        {
            get
            {
                return DeployerWCFServiceInterface.m_oInstance;
            }
        }

        public IDeployerWCFServiceBase IDeployerWCFServiceClient
        {
            get
            {
                return this.m_oIDeployerWCFServiceClient;
            }
        }

        public string UserID
        {
            get
            {
                return this.m_sClientID;
            }
            set
            {
                this.m_sClientID = value;
            }
        }

        private void setup(string sUri)
        {
            string executingPath = (new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;
            string sLogName = executingPath + "\\deployment.log";
            try
            {
                // An explicit address wins. An empty one falls back to the Endpoint setting and
                // stays empty if that setting is absent.
                if (string.IsNullOrEmpty(sUri))
                {
                    if (ConfigurationManager.AppSettings["Endpoint"] != null)
                    {
                        sUri = ConfigurationManager.AppSettings["Endpoint"];
                    }
                }

                // close the previous factory and channel before replacing them
                this.Dispose();
                // Transport security is switched off here, so the service side needs a matching
                // binding for the channel to connect.
                NetTcpBinding tnBinding = new NetTcpBinding();
                tnBinding.Security.Mode = SecurityMode.None;
                tnBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                tnBinding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.None;
                this.m_cf = new ChannelFactory<IDeployerWCFServiceBase>(tnBinding, new EndpointAddress(sUri));
                // WCF opens the channel on its first call, so an unreachable address usually shows
                // up at the first service operation rather than here.
                this.m_oIDeployerWCFServiceClient = this.m_cf.CreateChannel();
                ((IChannel)this.m_oIDeployerWCFServiceClient).Faulted += new EventHandler(this.channelEventHandler); 
            }
            catch (Exception ex)
            {
                // The error goes to deployment.log beside the executable and is rethrown so the
                // caller decides how to recover.
                LogHelper.LogMessage(sLogName, ex.Message + ex.StackTrace);
                throw;
            }
        }
        //
        // Initialize
        //
        public void Init()
        {
            setup("");
        }

        public void initBackup(string sUri)
        {
            setup(sUri);
        }

        //
        // methods
        //
        public void Dispose()
        {
            if (this.m_oIDeployerWCFServiceClient != null)
            {
                // a faulted channel throws on Close, it can only be aborted
                if (((IChannel)this.m_oIDeployerWCFServiceClient).State == CommunicationState.Faulted)
                {
                    ((IChannel)this.m_oIDeployerWCFServiceClient).Abort();
                }
                else
                {
                    ((IChannel)this.m_oIDeployerWCFServiceClient).Close();
                }
            }
            if (this.m_cf != null)
            {
                // Nulling the factory lets a repeated Dispose, such as the one at the start of
                // setup, skip it.
                this.m_cf.Close();
                this.m_cf = null;
            }
        }

        public void channelEventHandler(object sender, EventArgs e)
        {
            // Only the first fault is timed: later faults find the field already set and leave it.
            if (this.m_dtConnectionLostTime == DateTime.MinValue)
            {
                this.m_dtConnectionLostTime = DateTime.Now;
            }
        }


    }
}
