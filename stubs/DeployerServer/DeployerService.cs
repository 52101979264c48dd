// Stand-in for the deployment server, which can't be had here: hosts IDeployerWCFServiceBase on
// net.tcp over a folder that holds users.txt ("username:password" lines), one subfolder for each
// application, and logs/ for the uploaded logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using IDeployWCFServiceBase;
using IDeployWCFServiceBase.ServiceDataContract;

namespace DeployerServer
{
    /// <summary>
    /// The service, one instance for all calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class DeployerService : IDeployerWCFServiceBase
    {
        /// <summary>
        /// The largest part of a file sent in one GetAppFile call.
        /// </summary>
        private const int CHUNK_SIZE = 8192;
        private string m_sFolder;
        /// <summary>
        /// The sessions: user ID to the application's folder.
        /// </summary>
        private Dictionary<string, string> m_dictSessions = new Dictionary<string, string>();

        /// <summary>
        /// This is the constructor of the service.
        /// </summary>
        /// <param name="sFolder">The folder served.</param>
        public DeployerService(string sFolder)
        {
            m_sFolder = sFolder;
        }

        /// <summary>
        /// The user IDs of the open sessions.
        /// </summary>
        public ICollection<string> Sessions
        {
            get
            {
                lock (m_dictSessions)
                {
                    return m_dictSessions.Keys.ToList();
                }
            }
        }

        /// <summary>
        /// Starts serving at the endpoint on the client's binding.
        /// </summary>
        /// <param name="sEndpoint">The net.tcp address.</param>
        /// <returns>The open host.</returns>
        public ServiceHost Open(string sEndpoint)
        {
            NetTcpBinding tnBinding = new NetTcpBinding();
            tnBinding.Security.Mode = SecurityMode.None;
            ServiceHost oHost = new ServiceHost(this);
            oHost.AddServiceEndpoint(typeof(IDeployerWCFServiceBase), tnBinding, sEndpoint);
            oHost.Open();
            return oHost;
        }

        public DeployerLoginResponse DeployerLogin(DeployerLoginRequest oRequest)
        {
            string sUsersFile = Path.Combine(m_sFolder, "users.txt");
            bool bKnown = File.Exists(sUsersFile) && File.ReadAllLines(sUsersFile).Contains(oRequest.UserName + ":" + oRequest.Password);
            string sAppFolder = Path.Combine(m_sFolder, oRequest.Application ?? "");
            DeployerLoginResponse oResponse;
            if (!bKnown)
            {
                oResponse = new DeployerLoginResponse(false, "", "Wrong user name or password.", null);
            }
            else if (string.IsNullOrEmpty(oRequest.Application) || !Directory.Exists(sAppFolder))
            {
                oResponse = new DeployerLoginResponse(false, "", "Unknown application " + oRequest.Application + ".", null);
            }
            else
            {
                List<ApplicationFileInfo> listFiles = new List<ApplicationFileInfo>();
                using (SHA1 sha1 = SHA1.Create())
                {
                    foreach (string sFile in Directory.GetFiles(sAppFolder))
                    {
                        FileInfo oInfo = new FileInfo(sFile);
                        listFiles.Add(new ApplicationFileInfo(oInfo.Name, oInfo.LastWriteTimeUtc.Ticks.ToString(), sha1.ComputeHash(File.ReadAllBytes(sFile)), oInfo.Length));
                    }
                }
                string sUserID = Guid.NewGuid().ToString();
                lock (m_dictSessions)
                {
                    m_dictSessions[sUserID] = sAppFolder;
                }
                oResponse = new DeployerLoginResponse(true, sUserID, "", listFiles);
            }
            Console.WriteLine("DeployerLogin {0} for {1}: {2}", oRequest.UserName, oRequest.Application, oResponse.Result ? oResponse.UserID + ", " + oResponse.FilesInfo.Count + " files" : oResponse.ErrorInfo);
            return oResponse;
        }

        public GetAppFileResponse GetAppFile(GetAppFileRequest oRequest)
        {
            string sAppFolder = sessionFolder(oRequest.UserID);
            string sFile = sAppFolder == null ? null : Path.Combine(sAppFolder, Path.GetFileName(oRequest.FileName ?? ""));
            GetAppFileResponse oResponse;
            if (sFile == null || !File.Exists(sFile))
            {
                oResponse = new GetAppFileResponse(false, null, true, false, sFile == null ? "Unknown user ID." : "Unknown file " + oRequest.FileName + ".");
            }
            else
            {
                using (FileStream fileStream = File.OpenRead(sFile))
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    byte[] aChunk = new byte[CHUNK_SIZE];
                    fileStream.Position = Math.Min(oRequest.StartPos, fileStream.Length);
                    int iCount = fileStream.Read(aChunk, 0, CHUNK_SIZE);
                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                    {
                        gzipStream.Write(aChunk, 0, iCount);
                    }
                    oResponse = new GetAppFileResponse(true, memoryStream.ToArray(), fileStream.Position >= fileStream.Length, true, "");
                }
            }
            Console.WriteLine("GetAppFile {0} from {1}: {2}", oRequest.FileName, oRequest.StartPos, oResponse.Result ? (oResponse.FileEnd ? "last chunk" : "chunk") : oResponse.ErrorInfo);
            return oResponse;
        }

        public void DeployerQuit(DeployerQuitRequest oRequest)
        {
            lock (m_dictSessions)
            {
                m_dictSessions.Remove(oRequest.UserID ?? "");
            }
            Console.WriteLine("DeployerQuit {0}", oRequest.UserID);
        }

        public DeployerUploadLogResponse DeployerUploadLog(DeployerUploadLogRequest oRequest)
        {
            DeployerUploadLogResponse oResponse;
            if (sessionFolder(oRequest.UserID) == null)
            {
                oResponse = new DeployerUploadLogResponse(false, oRequest.FileName, "Unknown user ID.");
            }
            else
            {
                string sFileName = string.IsNullOrEmpty(oRequest.FileName) ? oRequest.UserID + "-" + DateTime.Now.Ticks + ".log" : Path.GetFileName(oRequest.FileName);
                string sLogFolder = Path.Combine(m_sFolder, "logs");
                Directory.CreateDirectory(sLogFolder);
                using (FileStream byteOut = File.Open(Path.Combine(sLogFolder, sFileName), FileMode.Append))
                using (Stream oContent = new MemoryStream(oRequest.FileContent ?? new byte[0]))
                using (Stream oIn = oRequest.GZIPCompressed ? new GZipStream(oContent, CompressionMode.Decompress) : oContent)
                {
                    oIn.CopyTo(byteOut);
                }
                oResponse = new DeployerUploadLogResponse(true, sFileName, "");
            }
            Console.WriteLine("DeployerUploadLog {0}: {1}", oResponse.FileName, oResponse.Result ? "appended" : oResponse.ErrorInfo);
            return oResponse;
        }

        /// <summary>
        /// The application folder of a session, null for an unknown user ID.
        /// </summary>
        private string sessionFolder(string sUserID)
        {
            lock (m_dictSessions)
            {
                string sAppFolder;
                return m_dictSessions.TryGetValue(sUserID ?? "", out sAppFolder) ? sAppFolder : null;
            }
        }
    }
}
