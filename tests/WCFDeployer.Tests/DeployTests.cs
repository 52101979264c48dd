/*
 * Each test gets a fresh temporary server folder and the stub DeployerService listening on one
 * fixed net.tcp endpoint. The folder holds users.txt with alice's line and an application folder
 * containing a copy of SampleApp.exe, 20000 random bytes as data.bin, and readme.txt. The tests
 * drive the deployer's login dialog, its main form's log upload, and a full run of WCFDeployer.exe
 * under mono, then check what reached the server and the local disk. Parallel runs are turned off
 * for the assembly because every test uses the same port, bin folder and registry key.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using DeployerServer;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WCFDeployer.Tests
{
    /// <summary>
    /// The deployer against the stub server, over a folder holding SampleApp.exe, data.bin (larger
    /// than one chunk) and readme.txt for user alice.
    /// </summary>
    public class DeployTests : IDisposable
    {
        /// <summary>
        /// The endpoint of the tests' App.config.
        /// </summary>
        private const string ENDPOINT = "net.tcp://localhost:18732/Deployer";
        /// <summary>
        /// The name of the server's application subfolder, and of the local folder beside the
        /// deployer's binaries where the tests look for downloaded files.
        /// </summary>
        private const string APPLICATION = "SampleApp";
        /// <summary>
        /// The current-user registry key for the Company value "WCFDeployerTests" set in the
        /// download test's config; that test stores the saved credentials here.
        /// </summary>
        private const string COMPANY_KEY = @"Software\DORDANOR\FendalinPhone\WCFDeployerTests";
        private static readonly string m_sBinFolder = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// xUnit builds a new instance for each test, so the GUID gives every test its own server
        /// folder.
        /// </summary>
        private string m_sServerFolder = Path.Combine(Path.GetTempPath(), "deployer-server-" + Guid.NewGuid());
        private string m_sAppFolder;
        private DeployerService m_oService;
        private ServiceHost m_oHost;

        public DeployTests()
        {
            m_sAppFolder = Path.Combine(m_sServerFolder, APPLICATION);
            Directory.CreateDirectory(m_sAppFolder);
            File.WriteAllText(Path.Combine(m_sServerFolder, "users.txt"), "alice:open sesame\n");
            File.Copy(Path.Combine(m_sBinFolder, "SampleApp.exe"), Path.Combine(m_sAppFolder, "SampleApp.exe"));
            // 20000 bytes is more than two of the stub's 8192-byte chunks (8192 + 8192 + 3616), so
            // downloading data.bin needs three GetAppFile calls; seed 1 keeps the bytes the same
            // on every run.
            byte[] aData = new byte[20000];
            new Random(1).NextBytes(aData);
            File.WriteAllBytes(Path.Combine(m_sAppFolder, "data.bin"), aData);
            File.WriteAllText(Path.Combine(m_sAppFolder, "readme.txt"), "new");
            m_oService = new DeployerService(m_sServerFolder);
            // The host is opened per test and closed in Dispose, which must happen before the next
            // test opens the same port.
            m_oHost = m_oService.Open(ENDPOINT);
        }

        public void Dispose()
        {
            m_oHost.Close();
            Directory.Delete(m_sServerFolder, true);
            // Passing false means a missing key is no error, since only the download test creates
            // it.
            Registry.CurrentUser.DeleteSubKeyTree(COMPANY_KEY, false);
        }

        /// <summary>
        /// Logs alice in through the login dialog's OK button.
        /// </summary>
        private static frmLogin login()
        {
            // The OK handler is called directly with null sender and arguments, so no window is
            // shown; the handler's result is read back from the form.
            frmLogin frm = new frmLogin(APPLICATION);
            frm.Username = "alice";
            frm.Password = "open sesame";
            frm.cmbOK_Click(null, null);
            return frm;
        }

        [Fact]
        public void LoginListsMissingAndChangedFiles()
        {
            string sLocalFolder = Path.Combine(m_sBinFolder, APPLICATION);
            Directory.CreateDirectory(sLocalFolder);
            try
            {
                // data.bin is copied unchanged and readme.txt is given other text, so the only
                // files left to update are SampleApp.exe, which is missing, and readme.txt, which
                // differs. Ordinal sorting removes any dependence on the order of the list.
                File.Copy(Path.Combine(m_sAppFolder, "data.bin"), Path.Combine(sLocalFolder, "data.bin"), true);
                File.WriteAllText(Path.Combine(sLocalFolder, "readme.txt"), "old");
                frmLogin frm = login();

                Assert.Equal(System.Windows.Forms.DialogResult.OK, frm.DialogResult);
                Assert.Equal(new[] { "SampleApp.exe", "readme.txt" }, frm.FileNameForUpdate.OrderBy(s => s, StringComparer.Ordinal));
                Assert.Contains(DeployerWCFServiceInterface.Instance.UserID, m_oService.Sessions);

                // switching to a backup server closes the channel in use, and a bad address is not swallowed
                IChannel oChannel = (IChannel)DeployerWCFServiceInterface.Instance.IDeployerWCFServiceClient;
                // oChannel was taken before the switch, so the check below sees the old channel's
                // state even though initBackup throws.
                Assert.Throws<UriFormatException>(() => DeployerWCFServiceInterface.Instance.initBackup("no address"));
                Assert.Equal(CommunicationState.Closed, oChannel.State);
            }
            finally
            {
                // The local folder is removed even on failure, so the other tests don't find stale
                // files in it.
                Directory.Delete(sLocalFolder, true);
            }
        }

        [Fact]
        public void DeployerDownloadsStartsApplicationAndExits()
        {
            // The client copy lives inside the server folder, so Dispose deletes it too.
            string sCopy = Path.Combine(m_sServerFolder, "client");
            Directory.CreateDirectory(sCopy);
            foreach (string sFile in Directory.GetFiles(m_sBinFolder, "*.dll").Concat(new[] { Path.Combine(m_sBinFolder, "WCFDeployer.exe") }))
            {
                File.Copy(sFile, Path.Combine(sCopy, Path.GetFileName(sFile)));
            }
            // With its own config, the copied deployer downloads into sCopy/SampleApp and reads
            // credentials from COMPANY_KEY.
            File.WriteAllText(Path.Combine(sCopy, "WCFDeployer.exe.config"), "<configuration><appSettings>"
                + "<add key=\"ApplicationName\" value=\"" + APPLICATION + "\"/><add key=\"Endpoint\" value=\"" + ENDPOINT + "\"/>"
                + "<add key=\"Company\" value=\"WCFDeployerTests\"/></appSettings></configuration>");
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(COMPANY_KEY))
            {
                oKey.SetValue("Username", "alice");
                // The stored value is the Base64 ciphertext that EncryptionUtilTests shows
                // decrypting to alice's password in users.txt.
                oKey.SetValue("Password", EncryptionUtilTests.SAVED_PASSWORD);
                oKey.Flush();
            }
            ProcessStartInfo oStart = new ProcessStartInfo("mono", "WCFDeployer.exe") { WorkingDirectory = sCopy, UseShellExecute = false };
            // MONO_IOMAP=all lets mono match file paths regardless of case and separator style.
            oStart.EnvironmentVariables["MONO_IOMAP"] = "all";

            using (Process oProcess = Process.Start(oStart))
            {
                // Waits at most 120000 ms, two minutes. A deployer that hangs is killed so it
                // doesn't outlive the test.
                if (!oProcess.WaitForExit(120000))
                {
                    oProcess.Kill();
                    Assert.Fail("The deployer did not exit by itself.");
                }
            }

            // A byte-for-byte match for data.bin shows that the three compressed chunks were put
            // back together in order.
            foreach (string sFile in Directory.GetFiles(m_sAppFolder))
            {
                Assert.Equal(File.ReadAllBytes(sFile), File.ReadAllBytes(Path.Combine(sCopy, APPLICATION, Path.GetFileName(sFile))));
            }
            string sArguments = Path.Combine(sCopy, APPLICATION, "arguments.txt");
            // SampleApp can still be running after the deployer exits, so this polls up to 100
            // times at 100 ms, ten seconds in all.
            for (int i = 0; i < 100 && !File.Exists(sArguments); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(new[] { "alice", "openFendalin?#*$sesame", "WCFDeployerTests" }, File.ReadAllLines(sArguments));
            // Exactly one log file must have reached the server, and it must record the start of
            // the application.
            Assert.Contains("start application", File.ReadAllText(Directory.GetFiles(Path.Combine(m_sServerFolder, "logs")).Single()));
            Assert.False(File.Exists(Path.Combine(sCopy, "deployment.log")));
            // An empty session list shows that the deployer sent DeployerQuit before exiting.
            Assert.Empty(m_oService.Sessions);
        }

        [Fact]
        public void LogLongerThanOneChunkIsUploadedWholeAndKeptWhenRejected()
        {
            // login leaves its session on the shared DeployerWCFServiceInterface.Instance, which
            // both uploads and the DeployerQuit call below use.
            login();
            string sLog = string.Join("\n", Enumerable.Range(0, 2000).Select(i => "line " + i));
            File.WriteAllText(Path.Combine(m_sBinFolder, "deployment.log"), sLog);

            new frmMain().UploadLogToServer();

            // The server appends to a single file, whose text must equal the whole log; after a
            // successful upload the local log is deleted.
            Assert.Equal(sLog, File.ReadAllText(Directory.GetFiles(Path.Combine(m_sServerFolder, "logs")).Single()));
            Assert.False(File.Exists(Path.Combine(m_sBinFolder, "deployment.log")));

            // the server has ended the session, so it refuses the upload
            DeployerWCFServiceInterface.Instance.IDeployerWCFServiceClient.DeployerQuit(new IDeployWCFServiceBase.ServiceDataContract.DeployerQuitRequest(DeployerWCFServiceInterface.Instance.UserID));
            File.WriteAllText(Path.Combine(m_sBinFolder, "deployment.log"), "kept");
            // Once the session is gone, the server answers "Unknown user ID.", and the local log
            // must stay untouched.
            new frmMain().UploadLogToServer();
            Assert.Equal("kept", File.ReadAllText(Path.Combine(m_sBinFolder, "deployment.log")));
        }
    }
}
