/*
 * Appends timestamped entries to a text file: one method writes a plain message, the other an
 * exception's message and stack trace. Each call opens the file in append mode, writes one entry
 * and closes it in finally. Errors while opening or writing are caught and discarded, so a logging
 * failure does not reach the caller.
 */
using System;
using System.IO;

namespace WCFDeployer.Log
{
    public class LogHelper
    {
        public static void LogMessage(string fileName, string message)
        {
            StreamWriter sw = null;
            try
            {
                sw = File.AppendText(fileName);
                // The timestamp is local time to the millisecond, in brackets, and the message
                // follows it with no space.
                string txt = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "]" + message;
                sw.WriteLine(txt);
            }
            catch
            {
                
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }

        public static void LogException(string fileName, Exception x)
        {
            StreamWriter sw = null;
            try
            {
                sw = File.AppendText(fileName);
                // A CRLF separates the message from the stack trace, so one entry spans several
                // lines.
                string txt = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "]" + x.Message + "\r\n" + x.StackTrace;
                sw.WriteLine(txt);
            }
            catch
            {

            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                }
            }
        }
    }
}
