/*
 * Main window of the deployer. It logs the user in, downloads application files that are missing
 * or out of date, then launches the application and closes. On load it reads the configuration and
 * stops if a process with the application's name is already running. Otherwise it tries saved
 * registry credentials automatically before falling back to the login dialog, and success sets
 * m_bLoginDone. The first Activated event after that runs deployApplication, which fetches each
 * listed file in chunks into a temporary file, copies it into the application folder and starts
 * the executable with the credentials as arguments. Closing the form, which deployApplication
 * always does, uploads the deployment log in compressed chunks and tells the service the user has
 * quit.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Runtime.InteropServices;
using IDeployWCFServiceBase;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Reflection;
using WCFDeployer.Log;
using System.Configuration;

namespace WCFDeployer
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
        //dll import for bring application to front, in case of restrict of following a single instance
        [DllImport("User32.dll")]
        private static extern IntPtr SetForegroundWindow(int hWnd);

        /// <summary>
        /// Used with SetForegroundWindow to bring an already running copy forward instead of
        /// starting a second one.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Guards deployApplication against running again, since Activated fires every time the
        /// window regains focus.
        /// </summary>
        private bool m_bFormActivated;


        //constants remain for generating unshared config
        private string m_sEncrytionPassword = "<ENCRYPTION_PASSWORD>";
        /// <summary>
        /// Substituted for each space in the username and password before they are joined into
        /// command-line arguments.
        /// </summary>
        private string m_sReplacementString = "Fendalin?#*$";

        //Application name
        private string m_sUserID = "";
        private string m_sUsername = "";
        private string m_sPassword = "";

        /// <summary>
        /// Configuration values read in frmMain_Load; an empty download folder means files go into
        /// a folder named after the application.
        /// </summary>
        private string m_sApplication = "";
        private string m_sDownloadFolder = "";
        private string m_sCompany = "";

        //flags for check login status
        private bool m_bLoginFormCancelled;
        /// <summary>
        /// Set only after a login succeeds. It gates both the download in frmMain_Activated and the
        /// log upload and quit call on close.
        /// </summary>
        private bool m_bLoginDone;

        //
        //list keeping file names going to be synchronised
        //
        private List<string> m_lstFileNamesForUpdate = new List<string>();

        /// <summary>
        /// constructor
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
        }

        #region GUI _EVENT FUNCTIONS
        /// <summary>
        /// FormLoad
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            string executingPath = (new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;
            string sLogName = executingPath + "\\deployment.log";
            // A missing ApplicationName setting throws inside this block and is reported by the
            // outer catch, which closes the form.
            try
            {
                //get application name using reading config, different clients should use different applications
                m_sApplication = System.Configuration.ConfigurationSettings.AppSettings["ApplicationName"].ToString();

                // Optional settings are copied only when present, leaving the empty defaults
                // otherwise.
                if (System.Configuration.ConfigurationManager.AppSettings["DownloadFolder"] != null)
                {
                    m_sDownloadFolder = System.Configuration.ConfigurationManager.AppSettings["DownloadFolder"];
                }

                if (System.Configuration.ConfigurationManager.AppSettings["Company"] != null)
                {
                    m_sCompany = System.Configuration.ConfigurationManager.AppSettings["Company"];
                }

                //bring application into front if application is already running, only one instance
                Process[] processes = Process.GetProcessesByName(m_sApplication);
                // Any process whose name equals the application name counts as a running copy. The
                // first match's window is shown and focused, and this deployer closes without
                // logging in.
                if (processes.Length > 0)
                {
                    LogHelper.LogMessage(sLogName, "One app is running, one instance allowed only");
                    ShowWindow(processes[0].MainWindowHandle, 9);
                    SetForegroundWindow((int)processes[0].MainWindowHandle);
                    this.Close();
                    return;
                }

                LogHelper.LogMessage(sLogName, "start login");
                // The folder argument matches appFolder in deployApplication, so the login's hash
                // check and the download use the same directory.
                frmLogin frm = new frmLogin(string.IsNullOrEmpty(m_sDownloadFolder) ? m_sApplication : m_sDownloadFolder);
                LogHelper.LogMessage(sLogName, "begin retrieving user and password");
                //try to get username and pass in case it is saved
                object username = null;
                // With a Company setting, credentials are looked up in a company-specific subkey
                // of the same registry path.
                if (string.IsNullOrEmpty(m_sCompany))
                {
                    username = Registry.GetValue(@"HKEY_CURRENT_USER\Software\DORDANOR\FendalinPhone", "Username", "");
                }
                else
                {
                    username = Registry.GetValue(@"HKEY_CURRENT_USER\Software\DORDANOR\FendalinPhone\" + m_sCompany, "Username", "");
                }
                string sUsernameSaved = "";
                // Registry.GetValue returns null when the key does not exist and the "" default
                // when only the value is missing; both end up as an empty string.
                if (username != null)
                {
                    sUsernameSaved = username.ToString();
                }
                LogHelper.LogMessage(sLogName, "user retrieved");

                string sPasswordSaved = "";
                object password = null;
                if (string.IsNullOrEmpty(m_sCompany))
                {
                    password = Registry.GetValue(@"HKEY_CURRENT_USER\Software\DORDANOR\FendalinPhone", "Password", "");
                }
                else
                {
                    password = Registry.GetValue(@"HKEY_CURRENT_USER\Software\DORDANOR\FendalinPhone\" + m_sCompany, "Password", "");
                }

                if (password != null)
                {
                    sPasswordSaved = password.ToString();
                }
                LogHelper.LogMessage(sLogName, "end retrieving user and password");
                //try to decrypt password using shared key
                string sOriginalPassword = "";
                if (!string.IsNullOrEmpty(sPasswordSaved))
                {
                    // The saved password is stored encrypted and is decrypted with
                    // m_sEncrytionPassword before being placed in the form.
                    sOriginalPassword = Utility.Encryption.EncryptionUtil.Decrypt(sPasswordSaved, this.m_sEncrytionPassword);
                }

                //assign values to form fields
                frm.Username = sUsernameSaved;
                frm.Password = sOriginalPassword;

                //if username and password is not null, use them to try login automatically
                if (!string.IsNullOrEmpty(sUsernameSaved) && !string.IsNullOrEmpty(sPasswordSaved))
                {
                    LogHelper.LogMessage(sLogName, "saved user and password found");
                    try
                    {
                        // The OK handler runs without showing the dialog. A rejected login leaves
                        // DialogResult at None, and a fresh dialog is then opened for manual
                        // entry.
                        frm.cmbOK_Click(null, null);
                        if (frm.DialogResult == System.Windows.Forms.DialogResult.None)
                        {
                            frm = new frmLogin(string.IsNullOrEmpty(m_sDownloadFolder) ? m_sApplication : m_sDownloadFolder);
                            //ask for login info for manual login, if cancelled
                            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                            {
                                m_bLoginFormCancelled = true;
                                this.Close();
                                return;
                            }
                        }
                    }
                    catch 
                    {
                        // If the automatic attempt throws, the same dialog, already filled with
                        // the saved values, is shown for the user to confirm or change.
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                        {
                            m_bLoginFormCancelled = true;
                            this.Close();
                            return;
                        }
                    }
                }
                else//ask user for LOGIN
                {

                    LogHelper.LogMessage(sLogName, "no saved user and password found");
                    // Cancel stops the deployer; any other result continues to the download step.
                    if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    {
                        m_bLoginFormCancelled = true;
                        this.Close();
                        return;
                    }
                }

                //prepare files we need for be synchronised.
                m_sUserID = DeployerWCFServiceInterface.Instance.UserID;
                // Values come from whichever dialog completed the login, since a second dialog may
                // have replaced the first.
                m_lstFileNamesForUpdate = frm.FileNameForUpdate;
                m_sUsername = frm.Username;
                m_sPassword = frm.Password;
                //indicates we can go to the next step: begin synchronisation
                m_bLoginDone = true;
            }
            catch (Exception ex)
            {
                // Any failure during load is logged and shown, and the form closes. m_bLoginDone
                // stays false, so the close handler skips the upload and quit call.
                LogHelper.LogMessage(sLogName, ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK);
                this.Close();
            }
        }

        /// <summary>
        /// if login is done, continue to sync, form shown
        /// </summary>
        private void frmMain_Activated(object sender, EventArgs e)
        {
            // Running from Activated rather than Load lets the window be on screen while progress
            // is reported.
            if (!this.m_bFormActivated && this.m_bLoginDone)
            {
                this.m_bFormActivated = true;
                deployApplication();
            }
        }


        #endregion

        #region LogFile related

        /// <summary>
        /// upload log to server
        /// </summary>
        public void UploadLogToServer()
        {
            // Every exception is swallowed here. Because the delete comes after the upload, a
            // failed upload leaves the log in place.
            try
            {
                string executingPath = (new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;
                string sLogName = executingPath + "\\deployment.log";

                if (File.Exists(sLogName))
                {
                    // Counts uncompressed bytes sent, so the upload can be capped at 1 MiB.
                    int iTotallyUploaded = 0;
                    bool bUploadFailed = false;

                    using (FileStream fileStream = new FileStream(sLogName, FileMode.Open, FileAccess.Read))
                    {
                        {
                            //buffer for read file
                            int BufferSize = 8092;
                            // Each chunk holds up to 8092 bytes of the raw log before compression.
                            byte[] buffer = new byte[BufferSize];

                            //read first chunk.  number or bytes actually read is returned.
                            int iNumBytes = fileStream.Read(buffer, 0, BufferSize);

                            //determine destination filename.  For first chunk this will be empty
                            //which indicates the server app should generate a new file name.

                            string sFilename = string.Empty;
                            //loop through and write data until we have no more bytes to save

                            while (iNumBytes > 0)
                            {
                                bool compressed = false;

                                using (MemoryStream memoryStream = new MemoryStream())
                                {
                                    //pass memory stream through GZIP compression object
                                    using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                                    {
                                        //write buffered data to the compression object AND THEN to the memory stream
                                        gzipStream.Write(buffer, 0, iNumBytes);
                                        // Closing the gzip stream writes its final block into
                                        // memoryStream, so the ToArray that follows returns a
                                        // complete compressed chunk.
                                        gzipStream.Close();
                                        memoryStream.Flush();
                                        //grab the compressed result from the memory stream
                                        buffer = memoryStream.ToArray();

                                        //set the compression flag
                                        compressed = true;
                                    }
                                }

                                //write the buffer to the Client Web Service
                                IDeployWCFServiceBase.ServiceDataContract.DeployerUploadLogResponse oResponse
                                    = DeployerWCFServiceInterface.Instance.IDeployerWCFServiceClient.DeployerUploadLog(new IDeployWCFServiceBase.ServiceDataContract.DeployerUploadLogRequest(
                                    DeployerWCFServiceInterface.Instance.UserID, sFilename, compressed, buffer));
                                //check return response
                                if (iNumBytes < BufferSize || !oResponse.Result)
                                {
                                    // A short read marks the last chunk, so the loop stops after
                                    // sending it. The failure flag follows the server's answer to
                                    // that chunk or to the one it rejected.
                                    bUploadFailed = !oResponse.Result;
                                    break;
                                }
                                else
                                {
                                    //increment the uploaded counter
                                    iTotallyUploaded += iNumBytes;
                                    
                                    //check if upload limit is over, 1meg is max
                                    if (iTotallyUploaded > 1024 * 1024)
                                    {
                                        // With full 8092-byte chunks the total passes 1048576
                                        // after the 130th chunk (130 × 8092 = 1051960). At most
                                        // that much is sent, and the rest of the log is dropped
                                        // when the file is deleted.
                                        break;
                                    }

                                    //read next chunk from the file...
                                    buffer = new byte[BufferSize];
                                    // Reads into a fresh full-size array, because buffer last held
                                    // the compressed bytes of the previous chunk.
                                    iNumBytes = fileStream.Read(buffer, 0, BufferSize);
                                    // The first request sends an empty name; the server's reply
                                    // names the file that later chunks are appended to.
                                    sFilename = oResponse.FileName;
                                }
                            }
                        }
                    }
                    //delete log file after uploading, keep it for the next upload if the server failed
                    if (!bUploadFailed)
                    {
                        // Also deleted when the 1 MiB cap stopped the loop, since only a failed
                        // server result sets bUploadFailed.
                        File.Delete(sLogName);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            string executingPath = (new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;
            string sLogName = executingPath + "\\deployment.log";
            // Without a completed login there is no user ID or session to report.
            if (m_bLoginDone)
            {
                UploadLogToServer();
                try
                {
                    // Errors from the quit call are only logged, as the form is already closing.
                    DeployerWCFServiceInterface.Instance.IDeployerWCFServiceClient.DeployerQuit(new IDeployWCFServiceBase.ServiceDataContract.DeployerQuitRequest(m_sUserID));
                }
                catch (Exception ex)
                {
                    LogHelper.LogMessage(sLogName, ex.Message + ex.StackTrace);
                }
            }
        }

        #region HELPER METHODS
        /// <summary>
        /// Update statusstrip info
        /// </summary>
        private void info(string sText)
        {
            this.lblCurrentOperation.Text = sText;
            // DoEvents lets the label repaint during the long download loop, which runs on the UI
            // thread.
            Application.DoEvents();
        }

        /// <summary>
        /// check that a path resolves to a location within the given folder
        /// </summary>
        private static bool isInsideFolder(string sFolder, string sPath)
        {
            // Appending one separator keeps a sibling such as "AppX" from matching folder "App".
            // GetFullPath resolves ".." first, so "App\..\x" falls outside "App" and fails.
            string sBase = Path.GetFullPath(sFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(sPath).StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }

        //if LOGIN SUCCESSFUL, begin deploy files
        private void deployApplication()
        {
            string executingPath = (new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location)).DirectoryName;
            string sLogName = executingPath + "\\deployment.log";

            try
            {
                this.Cursor = Cursors.WaitCursor;
                info("Getting list of files...");
                pgb.Minimum = 0;
                // One progress step per file in the update list.
                pgb.Maximum = this.m_lstFileNamesForUpdate.Count;
                int iNumFilesDownloaded = 0;
                //
                // FOR EACH FILE ON THE SERVER, GET THE FILE AND SAVE TO THE LOCAL DISK
                //
                LogHelper.LogMessage(sLogName, " Sync start!");
                LogHelper.LogMessage(sLogName, " Total number of files to be synchronised is " + this.m_lstFileNamesForUpdate.Count);
                // Same folder choice the login form made, so files land where the hash check
                // looked.
                string appFolder = string.IsNullOrEmpty(m_sDownloadFolder) ? m_sApplication : m_sDownloadFolder;
                foreach (string fName in this.m_lstFileNamesForUpdate)
                {
                    info("Downloading file '" + fName + "'...");
                    LogHelper.LogMessage(sLogName, " Synchronising " + fName);
                    // Every server-supplied name must resolve inside the application folder;
                    // otherwise the whole deployment stops with an error.
                    if (!isInsideFolder(executingPath + "\\" + appFolder, executingPath + "\\" + appFolder + "\\" + fName))
                    {
                        LogHelper.LogMessage(sLogName, " " + fName + " failed to synchronise!");
                        throw new Exception("Invalid file name " + fName + " received from server!");
                    }
                    iNumFilesDownloaded++;
                    pgb.Value = iNumFilesDownloaded;
                    // Byte offset into the server file, sent with each request and advanced by the
                    // decompressed length of each chunk. After a first chunk that expands to 20000
                    // bytes, the next request asks from offset 20000.
                    int counter = 0;
                    IDeployWCFServiceBase.ServiceDataContract.GetAppFileResponse res = null;
                    //create a temporary file to save file chunks.  This file name 
                    //is preserved and used to copy to actual file name once complete
                    string strTmpServerFile = Path.GetTempFileName();

                    //loop through until we get a the response from the server without the 
                    //"FileEnd" Flag set, indicating that we need to continue to get file 
                    //chunks.
                    do
                    {
                        //let the message pump process
                        Application.DoEvents();

                        //get next chunk...
                        res = DeployerWCFServiceInterface.Instance.IDeployerWCFServiceClient.GetAppFile(
                            new IDeployWCFServiceBase.ServiceDataContract.GetAppFileRequest(
                            this.m_sUserID, fName, counter));

                        //proceed if everything looks ok
                        if (res.Result)
                        {
                            //append to tmp file if exists
                            if (System.IO.File.Exists(strTmpServerFile))
                            {
                                // Path.GetTempFileName creates the file empty, so chunks are
                                // normally appended to it.
                                using (FileStream byteOut = File.Open(strTmpServerFile, FileMode.Append))
                                {
                                    //check for compression
                                    if (res.GZIPCompressed)
                                    {
                                        //uncompress
                                        byte[] buffer = new byte[8192];
                                        int read = 0;
                                        // Compressed chunks are inflated through an 8192-byte
                                        // buffer and written out as they are decompressed.
                                        using (MemoryStream memoryStream = new MemoryStream(res.FileContent))
                                        {
                                            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                                            {
                                                while ((read = gzipStream.Read(buffer, 0, buffer.Length)) > 0)
                                                {
                                                    byteOut.Write(buffer, 0, read);
                                                    counter += read;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //write bytes
                                        byteOut.Write(res.FileContent, 0, res.FileContent.Length);
                                        // counter tracks uncompressed bytes in both branches,
                                        // matching the offset the next request sends.
                                        counter += res.FileContent.Length;
                                    }
                                }
                            }
                            else //create new
                            {
                                using (FileStream byteOut = File.Create(strTmpServerFile))
                                {
                                    //check for compression
                                    if (res.GZIPCompressed)
                                    {
                                        //uncompress
                                        byte[] buffer = new byte[8192];
                                        int read = 0;
                                        using (MemoryStream memoryStream = new MemoryStream(res.FileContent))
                                        {
                                            using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
                                            {
                                                while ((read = gzipStream.Read(buffer, 0, buffer.Length)) > 0)
                                                {
                                                    byteOut.Write(buffer, 0, read);
                                                    counter += read;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //write bytes
                                        byteOut.Write(res.FileContent, 0, res.FileContent.Length);
                                        counter += res.FileContent.Length;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // On a server error the temporary file is removed and the exception
                            // aborts every remaining file; files copied earlier stay in place.
                            LogHelper.LogMessage(sLogName, " " + fName + " failed to synchronise!");
                            System.IO.File.Delete(strTmpServerFile);
                            throw new Exception("Errors occurred on server side when downloading file " + fName + "!");
                        }
                    } while (res != null && !res.FileEnd);

                    // The copy happens only after the server flags the final chunk, so a file in
                    // the application folder is replaced only once all of its chunks have arrived.
                    if (System.IO.File.Exists(strTmpServerFile))
                    {
                        string strAppFolder = executingPath + "\\" + appFolder;
                        if (!System.IO.Directory.Exists(strAppFolder))
                        {
                            System.IO.Directory.CreateDirectory(strAppFolder);
                        }
                        string strLocalFile = strAppFolder + "\\" + fName;
                        // Overwrites any existing copy, which is how out-of-date files are
                        // replaced.
                        System.IO.File.Copy(strTmpServerFile, strLocalFile, true);
                        LogHelper.LogMessage(sLogName, " " + fName + " synchronised!");
                        System.IO.File.Delete(strTmpServerFile);
                    }
                }
                //
                // replace lack of support for spaces in command line definitions
                //
                if (this.m_sUsername.Contains(" "))
                {
                    // Arguments are separated by spaces, so each space is swapped for
                    // m_sReplacementString and "a b" stays one token: "a", the replacement string,
                    // then "b".
                    this.m_sUsername = this.m_sUsername.Replace(" ", this.m_sReplacementString);
                }
                if (this.m_sPassword.Contains(" "))
                {
                    this.m_sPassword = this.m_sPassword.Replace(" ", this.m_sReplacementString);
                }
                //
                // START APPLICATION...
                //
                string strArgs = this.m_sUsername + " " + this.m_sPassword;

                //
                // add Company is any
                //
                if (!string.IsNullOrEmpty(m_sCompany))
                {
                    // Company, when configured, becomes the third argument after username and
                    // password.
                    strArgs = strArgs + " " + this.m_sCompany;
                }

                LogHelper.LogMessage(sLogName, " start application " + executingPath + "\\" + appFolder + "\\" + this.m_sApplication + ".exe");
                // The executable is expected in appFolder under the deployer's directory, named
                // after the ApplicationName setting.
                Process.Start(executingPath + "\\" + appFolder + "\\" + this.m_sApplication + ".exe", strArgs);
            }
            catch (Exception e)
            {
                // The message includes the current time so the user can match it to the log entry
                // written next.
                MessageBox.Show("Error occured, please try again or check log file for error details! Time is " + System.DateTime.Now.ToString(), "Error downloading application", MessageBoxButtons.OK, MessageBoxIcon.Error);
                LogHelper.LogException(sLogName, e);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                // Closing here, after success or failure, triggers frmMain_FormClosed, which
                // uploads the log and ends the session.
                Close();
            }
        }
        #endregion
	}
}
