/*
 * Login dialog that authenticates against the deployer service and works out which application
 * files must be downloaded. The OK handler first tries the configured endpoint through
 * processLogin. If that endpoint cannot be found, it retries against each server stored in the
 * registry, building a backup address for each entry. A successful login stores the returned user
 * ID on the shared service interface and compares each server file's hash with a SHA-1 of the
 * local copy, collecting missing or changed names in FileNameForUpdate for the caller.
 * DialogResult reports the outcome: OK on success, None when credentials are rejected, Cancel when
 * no server could be reached or another error occurred.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ServiceModel;
using System.Collections.Generic;
using System.Security.Cryptography;
using IDeployWCFServiceBase;
using Microsoft.Win32;
using WCFDeployer.Log;
using System.Reflection;
using Utility.Encryption;

namespace WCFDeployer
{
    /// <summary>
    /// Summary description for frmLogin.
    /// </summary>
    public partial class frmLogin : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled by processLogin on success; the caller reads it after the dialog closes to know
        /// which files to fetch.
        /// </summary>
        List<string> m_lstFileNameForUpdate = new List<string>();
        /// <summary>
        /// Name of the local subfolder that holds the application files; it is also sent to the
        /// service in the login request.
        /// </summary>
        string m_sApplicationName = "";
        Dictionary<string, object> m_dictFendalinServers = new Dictionary<string, object>();

        /// <summary>
        /// Constructor
        /// </summary>
        public frmLogin(string sApplicationName)
        {
            m_sApplicationName = sApplicationName;
            InitializeComponent();
        }


        /// <summary>
        /// File Need to Update
        /// </summary>
        public List<string> FileNameForUpdate
        {
            get { return this.m_lstFileNameForUpdate; }
        }

        /// <summary>
        /// get username
        /// </summary>
        public string Username
        {
            get { return this.txtLogin.Text; }
            set { this.txtLogin.Text = value; }
        }
        
        /// <summary>
        /// get password
        /// </summary>
        public string Password
        {
            get { return this.txtPassword.Text; }
            set { this.txtPassword.Text = value; }
        }

        public Dictionary<string, object> GetAllValues(string keyName)
        {
            // Opened read-only under the current user; a missing key yields an empty dictionary.
            RegistryKey oReg = Registry.CurrentUser.OpenSubKey("Software\\DORDANOR\\" + keyName, false);
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (oReg != null)
            {
                foreach (string name in oReg.GetValueNames())
                {
                    // Each value name maps to its raw registry data, which callers convert with
                    // ToString.
                    dict[name] = oReg.GetValue(name);
                }
                oReg.Close();
            }
            return dict;
        }

        /// <summary>
        /// process login function
        /// </summary>
        /// <param name="bIsBackupServer">Flag to check whether user is using the backup server</param>
        /// <param name="sUri">backup server uri</param>
        private void processLogin(bool bIsBackupServer, string sUri)
        {
            string executingPath = (new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;
            string sLogName = executingPath + "\\deployment.log";
            LogHelper.LogMessage(sLogName, "User confirmed login");
            // The deployer's own assembly version is sent in the login request along with the
            // credentials and folder name.
            string sVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            
            //
            // initialize interface
            //
            if (!bIsBackupServer)
            {
                // Init and initBackup both replace any previous connection, so a retry starts from
                // a fresh channel.
                DeployerWCFServiceInterface.Instance.Init();
            }
            else 
            {
                DeployerWCFServiceInterface.Instance.initBackup(sUri);
            }
            LogHelper.LogMessage(sLogName, "WCF initialized successfully");
            // This is the first call over the new channel, so an unreachable server surfaces here
            // as the exception that cmbOK_Click catches.
            IDeployWCFServiceBase.ServiceDataContract.DeployerLoginResponse oResponse = DeployerWCFServiceInterface.Instance.IDeployerWCFServiceClient.DeployerLogin
            (new IDeployWCFServiceBase.ServiceDataContract.DeployerLoginRequest(this.txtLogin.Text, this.txtPassword.Text, m_sApplicationName, string.Empty, sVersion, false, false));

            if (oResponse.Result == true)
            {
                LogHelper.LogMessage(sLogName, "User login success");
                DeployerWCFServiceInterface.Instance.UserID = oResponse.UserID;
                LogHelper.LogMessage(sLogName, oResponse.FilesInfo.Count.ToString() + " files discovered in server.");
                // loop through all of the files to check whether those files exists in the local directory. If not or if out of date
                // they will be added to the updated list and re-downloaded.
                foreach (IDeployWCFServiceBase.ServiceDataContract.ApplicationFileInfo file in oResponse.FilesInfo)
                {
                    // Same layout the main form writes files to: the executable folder, then the
                    // application folder, then the server file name.
                    string sLocalFileName = executingPath + "\\" + m_sApplicationName + "\\" + file.Name;
                    if (System.IO.File.Exists(sLocalFileName))
                    {
                        System.IO.FileInfo info = new FileInfo(sLocalFileName);
                        // getHash returns null if the local file cannot be read, and isEqual
                        // treats null as a mismatch, so such a file is downloaded again.
                        if (!isEqual(file.Hash, getHash(info)))
                        {
                            m_lstFileNameForUpdate.Add(file.Name);
                            LogHelper.LogMessage(sLogName, "File " + sLocalFileName + " updated, need synchronize.");
                        }
                        else
                        {
                            LogHelper.LogMessage(sLogName, "File " + sLocalFileName + " is latest copy.");
                        }
                    }
                    else          
                    {
                        m_lstFileNameForUpdate.Add(file.Name);
                        LogHelper.LogMessage(sLogName, "File " + sLocalFileName + " is not on local disk, need synchronize.");
                    }
                }
                // Setting DialogResult to OK closes the dialog when it is shown modally.
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // The connection is dropped on rejection; the next OK press reconnects through
                // processLogin.
                DeployerWCFServiceInterface.Instance.Dispose();
                LogHelper.LogMessage(sLogName, "User login fail");
                // None keeps a modal dialog open so the user can correct the credentials; the main
                // form also checks for None after its automatic attempt.
                this.DialogResult = DialogResult.None;
                MessageBox.Show(this, oResponse.ErrorInfo, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }


        /// <summary>
        /// OK button click
        /// processed further, OK_Click
        /// </summary>
        public void cmbOK_Click(object sender, System.EventArgs e)
        {
            // The backup server list is read before connecting so it is ready if the primary
            // endpoint is not found.
            m_dictFendalinServers = GetAllValues(@"FendalinPhone\Servers");

            string executingPath = (new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;
            string sLogName = executingPath + "\\deployment.log";
            LogHelper.LogMessage(sLogName, "User confirmed login");
            try
            {
                processLogin(false, "");
            }
            catch (System.ServiceModel.EndpointNotFoundException ex)
            {
                string sEndpoint = System.Configuration.ConfigurationManager.AppSettings["Endpoint"];
                string sUri = "";
                bool isServerUp = false;
                foreach (string server in m_dictFendalinServers.Keys)
                {
                    string s = m_dictFendalinServers[server].ToString();
                    string[] tokenSplitedString = s.Split(':');
                    // The endpoint setting is read again here because processLogin does not return
                    // the address it used.
                    string[] tokenSplitedEndPoint = sEndpoint.Split(':');

                    if (tokenSplitedString.Length >= 2 && tokenSplitedEndPoint.Length >= 3)
                    {
                        // The host comes from the registry entry and the port and path from the
                        // configured endpoint: a server value "p:Q" with endpoint "e:H:P/S" gives
                        // "net.tcp:Q:P/S". Entries with too few tokens are skipped.
                        sUri = "net.tcp:" + tokenSplitedString[1] + ":" + tokenSplitedEndPoint[2];

                        try
                        {
                            // A backup that is reached but rejects the login returns normally and
                            // also ends the search; only an exception moves on to the next entry.
                            processLogin(true, sUri);
                            isServerUp = true;
                            break;
                        }
                        catch (Exception exBackup)
                        {
                            LogHelper.LogMessage(sLogName, exBackup.Message + exBackup.StackTrace);
                            continue;
                        }
                    }
                }

                // Reached only when every registry entry threw or was skipped, and the message
                // shown is the original not-found error.
                if (!isServerUp)
                {
                    string sException = "Please check your internet connection, " + ex.Message;
                    LogHelper.LogMessage(sLogName, sException);
                    LogHelper.LogMessage(sLogName, ex.Message + ex.StackTrace);
                    MessageBox.Show(sException, "error", MessageBoxButtons.OK);
                    this.DialogResult = DialogResult.Cancel;
                    DeployerWCFServiceInterface.Instance.Dispose();
                    this.Close();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including one while checking local files, cancels the login
                // and releases the connection.
                LogHelper.LogMessage(sLogName, ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK);
                this.DialogResult = DialogResult.Cancel;
                DeployerWCFServiceInterface.Instance.Dispose();
                this.Close();
                return;
            }
        }
        /// <summary>
        /// compute file hash
        /// return bytes
        /// </summary>
        private byte[] getHash(FileInfo file)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read);

                // The file length sizes the buffer that is read and then hashed with SHA-1, for
                // comparison with the hash the server sent.
                long numBytes = fs.Length;
                byte[] bytes = new byte[numBytes];

                fs.Read(bytes, 0, (int)numBytes);

                SHA1Managed sha1 = new SHA1Managed();
                byte[] resultBytes = sha1.ComputeHash(bytes);
                return resultBytes;
            }
            catch (Exception)
            {
                // Any read error yields null instead of a hash, which isEqual reports as
                // different.
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        /// <summary>
        /// compare bytes
        /// </summary>
        private bool isEqual(byte[] aByteA, byte[] aByteB)
        {
            // Stays true unless a differing byte is found; for example {1,2,3} and {1,2,4} differ
            // at index 2, so the result is false.
            bool retVal = true;

            //null array cannot be compared
            if (aByteA == null || aByteB == null)
                return false;

            //Different lengths mean different file content
            if (aByteA.Length != aByteB.Length)
                return false;

            for (int counter = 0; counter < aByteA.Length; counter++)
            {
                if (aByteA[counter] != aByteB[counter])
                {
                    retVal = false;
                    break;
                }
            }

            return retVal;
        }
	}
}
