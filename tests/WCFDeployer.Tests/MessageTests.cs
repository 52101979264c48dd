/*
 * Checks that the service's message classes survive a trip through toXML and back through fromXML
 * into a fresh instance, and that GeneralXMLObject's DataSet conversion keeps its rows. Each
 * message is written inside a Message wrapper element, and the reader is handed over positioned at
 * that wrapper's first child. The assertions also pin down how edge values come back: null byte
 * arrays and lists as empty ones, int cells as strings, and DBNull as an empty string.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using GeneralServiceInterfaces;
using IDeployWCFServiceBase.ServiceDataContract;
using Xunit;

namespace WCFDeployer.Tests
{
    public class MessageTests
    {
        /// <summary>
        /// MoveToContent skips the XML declaration that XmlWriter.Create writes, and
        /// ReadStartElement then steps past the wrapper, so readers start at the message's own
        /// elements.
        /// </summary>
        private static XmlReader write(System.Action<XmlWriter> oWrite)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter oWriter = XmlWriter.Create(sb))
            {
                oWriter.WriteStartElement("Message");
                oWrite(oWriter);
                oWriter.WriteEndElement();
            }
            XmlReader oReader = XmlReader.Create(new StringReader(sb.ToString()));
            oReader.MoveToContent();
            oReader.ReadStartElement("Message");
            return oReader;
        }

        /// <summary>
        /// The new() constraint lets the method build the empty target, and oMessage.toXML is
        /// passed as the Action&lt;XmlWriter&gt; that writes inside the wrapper.
        /// </summary>
        private static T roundTrip<T>(T oMessage) where T : GeneralXMLObject, new()
        {
            T oResult = new T();
            oResult.fromXML(write(oMessage.toXML));
            return oResult;
        }

        [Fact]
        public void LoginMessagesRoundTrip()
        {
            // The password contains a space, and the two flags differ, so swapped or trimmed
            // fields would fail the comparison.
            DeployerLoginRequest oRequest = roundTrip(new DeployerLoginRequest("user", "pass word", "App", "net", "1.0.0.0", true, false));
            Assert.Equal(new object[] { "user", "pass word", "App", "net", "1.0.0.0", true, false },
                new object[] { oRequest.UserName, oRequest.Password, oRequest.Application, oRequest.NetworkID, oRequest.Version, oRequest.CallbackChannel, oRequest.PersistentChannel });

            // 12345678901 is larger than int.MaxValue (2147483647), so FileLength must keep all 64
            // bits; the second file has a null hash.
            DeployerLoginResponse oResponse = roundTrip(new DeployerLoginResponse(true, "id", "none", new List<ApplicationFileInfo>
            {
                new ApplicationFileInfo("a.exe", "2", new byte[] { 1, 2, 3 }, 12345678901L),
                new ApplicationFileInfo("b.dat", "3", null, 0)
            }));
            Assert.True(oResponse.Result);
            Assert.Equal("id", oResponse.UserID);
            Assert.Equal("none", oResponse.ErrorInfo);
            Assert.Equal(2, oResponse.FilesInfo.Count);
            Assert.Equal(new object[] { "a.exe", "2", 12345678901L }, new object[] { oResponse.FilesInfo[0].Name, oResponse.FilesInfo[0].VersionID, oResponse.FilesInfo[0].FileLength });
            Assert.Equal(new byte[] { 1, 2, 3 }, oResponse.FilesInfo[0].Hash);
            Assert.Equal("b.dat", oResponse.FilesInfo[1].Name);
            // The null hash comes back as an empty array, not as null.
            Assert.Empty(oResponse.FilesInfo[1].Hash);

            // A null file list comes back as an empty FilesInfo, not null.
            Assert.Empty(roundTrip(new DeployerLoginResponse(false, null, null, null)).FilesInfo);
        }

        [Fact]
        public void FileLogAndQuitMessagesRoundTrip()
        {
            GetAppFileRequest oFileRequest = roundTrip(new GetAppFileRequest("id", "a.exe", 8192));
            Assert.Equal(new object[] { "id", "a.exe", 8192 }, new object[] { oFileRequest.UserID, oFileRequest.FileName, oFileRequest.StartPos });

            GetAppFileResponse oFileResponse = roundTrip(new GetAppFileResponse(true, new byte[] { 4, 5 }, true, true, "err"));
            Assert.Equal(new object[] { true, true, true, "err" }, new object[] { oFileResponse.Result, oFileResponse.FileEnd, oFileResponse.GZIPCompressed, oFileResponse.ErrorInfo });
            Assert.Equal(new byte[] { 4, 5 }, oFileResponse.FileContent);
            // A null FileContent comes back as an empty array.
            Assert.Empty(roundTrip(new GetAppFileResponse(false, null, false, false, null)).FileContent);

            DeployerUploadLogRequest oLogRequest = roundTrip(new DeployerUploadLogRequest("id", "x.log", true, new byte[] { 6 }));
            Assert.Equal(new object[] { "id", "x.log", true }, new object[] { oLogRequest.UserID, oLogRequest.FileName, oLogRequest.GZIPCompressed });
            Assert.Equal(new byte[] { 6 }, oLogRequest.FileContent);
            // The empty file name together with null content must still read back, with the
            // content as an empty array.
            Assert.Empty(roundTrip(new DeployerUploadLogRequest("id", "", false, null)).FileContent);

            DeployerUploadLogResponse oLogResponse = roundTrip(new DeployerUploadLogResponse(true, "x.log", "err"));
            Assert.Equal(new object[] { true, "x.log", "err" }, new object[] { oLogResponse.Result, oLogResponse.FileName, oLogResponse.ErrorInfo });

            Assert.Equal("id", roundTrip(new DeployerQuitRequest("id")).UserID);
            Assert.True(roundTrip(new DeployerQuitResponse(true)).Result);
        }

        [Fact]
        public void DataSetRoundTripKeepsRowsAndEmptiesNulls()
        {
            DataSet ds = new DataSet();
            DataTable t = ds.Tables.Add("Files");
            t.Columns.Add("Name", typeof(string));
            t.Columns.Add("Size", typeof(int));
            t.Rows.Add("a.exe", 10);
            // The DBNull cell checks how a missing value is written and read back.
            t.Rows.Add("b.dat", System.DBNull.Value);
            GeneralXMLObject o = new GeneralXMLObject();

            // Cell types are not kept: the int 10 returns as "10" and DBNull returns as "".
            DataTable tResult = o.XMLToDataSet("Files", write(oWriter => o.DataSetToXML(oWriter, ds))).Tables["Files"];
            Assert.Equal(2, tResult.Rows.Count);
            Assert.Equal(new object[] { "a.exe", "10" }, tResult.Rows[0].ItemArray);
            Assert.Equal(new object[] { "b.dat", "" }, tResult.Rows[1].ItemArray);

            // Indented XML puts whitespace text nodes between the elements, which XMLToDataSet
            // must pass over to read the same row.
            XmlReader oIndented = XmlReader.Create(new StringReader("<Message>\n  <Row>\n    <Name>a.exe</Name>\n    <Size>10</Size>\n  </Row>\n</Message>"));
            oIndented.ReadStartElement("Message");
            Assert.Equal(new object[] { "a.exe", "10" }, o.XMLToDataSet("Files", oIndented).Tables["Files"].Rows[0].ItemArray);

            // Even an empty DataSet yields a table named Files with no rows; if that table were
            // missing, Tables["Files"] would be null and reading Rows would throw.
            Assert.Empty(o.XMLToDataSet("Files", write(oWriter => o.DataSetToXML(oWriter, new DataSet()))).Tables["Files"].Rows);
        }
    }
}
