using Utility.Encryption;
using Xunit;

namespace WCFDeployer.Tests
{
    public class EncryptionUtilTests
    {
        /// <summary>
        /// "open sesame" made by: openssl enc -aes-256-cbc -pbkdf2 -iter 10000 -md sha1 -a -A -pass pass:KEY
        /// with the key of frmMain.cs.
        /// </summary>
        public const string SAVED_PASSWORD = "U2FsdGVkX18SsdGLQl/2eUqo8qiDLlCQVDrlR1WmTfQ=";
        public const string KEY = "<ENCRYPTION_PASSWORD>";

        [Fact]
        public void DecryptReadsOpenSslOutput()
        {
            Assert.Equal("open sesame", EncryptionUtil.Decrypt(SAVED_PASSWORD, KEY));
        }
    }
}
