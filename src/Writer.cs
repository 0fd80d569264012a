/*
 * Appends diagnostic text to per-day log files under the application's startup folder, with each
 * method choosing its own subfolder. QRLog, AmazonLog, StatusLog and WebhookLog first check an
 * on/off value, create their folder on first use and grant the current Windows account full
 * control of it. Log, Write, Write11 and Write1 only append to folders that must already exist.
 * Each method holds a static lock object around its disk writes and swallows every exception, so a
 * logging call never throws to its caller. AmazonLog can also add a timing row to a daily CSV
 * file, and CommanReturn pairs a success flag with a message.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using Newtonsoft.Json;
using RestSharp;


namespace QrDisplayPaymentGateway
{
    public class Writer
    {
       
        #region objects
        /// <summary>
        /// Lock object shared by Log, Write and Write11. Write and Write11 append to the same
        /// nqrlogs file, so sharing one lock keeps their lines from interleaving. These locks only
        /// order threads inside this process.
        /// </summary>
        private static object _lock = new object();
        private static object _lock1 = new object();
        private static object _lock2 = new object();
        private static object _lock3 = new object();
        private static object _lock4 = new object();
        private static object _lock5 = new object();
        #endregion objects

        #region methods

        /// <summary>
        /// Appends one line to the daily QRlogs file, but only when the qrlog value reads "true".
        /// </summary>
        public static void QRLog(string WriteString)
        {
            try
            {
                // The day stamp is taken once per call, so each day gets a fresh file named
                // day-month-year plus "_log.txt".
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                // Comparison ignores case and surrounding spaces, so any value other than "true"
                // disables this log.
                if (Global.f.qrlog.ToString().Trim().ToLower() != "true")
                    return;

                lock (_lock2)
                {
                    // The existence check and creation run inside the lock, so two threads cannot
                    // both try to set up the folder.
                    if (!Directory.Exists(Application.StartupPath + "\\QRlogs"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\QRlogs");
                        //HIP-91225 - the account running the program gets full control of the logs folders and files.
                        try
                        {
                            DirectoryInfo dInfo = new DirectoryInfo(Application.StartupPath + "\\QRlogs");
                            DirectorySecurity dSecurity = dInfo.GetAccessControl();
                            // Full control is granted to the running account, and ObjectInherit
                            // with ContainerInherit extends it to files and subfolders.
                            // NoPropagateInherit limits the inherited rule to direct children
                            // only. The rule is added only when this call creates the folder; an
                            // existing folder keeps whatever rights it has.
                            dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                            dInfo.SetAccessControl(dSecurity);
                        }
                        catch { }
                    }
                    // The newline goes before the text, so each file begins with an empty line and
                    // each entry starts on its own line.
                    File.AppendAllText(Application.StartupPath + "\\QRlogs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Writes the text to the daily AmazonLogs file and, when insertCsv is true, adds a row to
        /// the daily CSV. The row holds type, orderId, both timestamps, the elapsed time and
        /// status. Logging is gated on the amazonlog value.
        /// </summary>
        public static void AmazonLog(string WriteString,bool insertCsv,string type,string orderId,DateTime request,DateTime response,string status)
        {
            try
            {
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                if (Global.f.amazonlog.ToString().Trim().ToLower() != "true")
                    return;

                // One lock covers the text append, the header check and the row append, so the
                // header is written exactly once per file by this process.
                lock (_lock5)
                {
                    if (!Directory.Exists(Application.StartupPath + "\\AmazonLogs"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\AmazonLogs");
                        //HIP-91225 - the account running the program gets full control of the logs folders and files.
                        try
                        {
                            DirectoryInfo dInfo = new DirectoryInfo(Application.StartupPath + "\\AmazonLogs");
                            DirectorySecurity dSecurity = dInfo.GetAccessControl();
                            dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                            dInfo.SetAccessControl(dSecurity);
                        }
                        catch { }
                    }
                    File.AppendAllText(Application.StartupPath + "\\AmazonLogs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);

                    if (insertCsv == true)
                    {
                        // -1 stays in both time columns if computing the difference throws.
                        double totalSeconds = -1;
                        double totalMilliSeconds = -1;
                        try
                        {
                            // Example: a request stamped at 10:00:00.000 and a response at
                            // 10:00:01.250 give 1.25 seconds and 1250 milliseconds. A response
                            // earlier than the request gives negative values.
                            TimeSpan elapsedTime = response.Subtract(request);
                            totalSeconds = elapsedTime.TotalSeconds;
                            totalMilliSeconds = elapsedTime.TotalMilliseconds;
                        }
                        catch { }

                        // A header is written only when the day's CSV file is absent, which makes
                        // it the first line of each new file.
                        if (!File.Exists(Application.StartupPath + "\\AmazonLogs\\" + filedtfor + "_Amazonlog.csv"))
                        {
                            StringBuilder csvData = new StringBuilder();
                            csvData.Append("TYPE");
                            csvData.Append(",");
                            csvData.Append("ORDER ID");
                            csvData.Append(",");
                            csvData.Append("REQUEST");
                            csvData.Append(",");
                            csvData.Append("RESPONSE");
                            csvData.Append(",");
                            csvData.Append("TIME IN (SEC)");
                            csvData.Append(",");
                            csvData.Append("TIME IN (MILLISEC)");
                            csvData.Append(",");
                            csvData.Append("STATUS");
                            csvData.Append(",");
                            // Each header field and each data field is followed by a comma, so
                            // header and rows line up column for column.
                            csvData.Append(Environment.NewLine);
                            File.AppendAllText(Application.StartupPath + "\\AmazonLogs\\" + filedtfor + "_Amazonlog.csv", csvData.ToString());
                        }

                        StringBuilder csvDatavalue = new StringBuilder();
                        // type, orderId and status are written as passed, without quoting or
                        // removing characters.
                        csvDatavalue.Append(type);
                        csvDatavalue.Append(",");
                        csvDatavalue.Append(orderId);
                        csvDatavalue.Append(",");
                        // Timestamps are formatted with a colon before the milliseconds. Commas,
                        // quotes and newlines are stripped before the value is wrapped in quotes,
                        // so the quoted field always stays one cell.
                        csvDatavalue.AppendFormat("\"{0}\"", request.ToString("dd/MM/yyyy HH:mm:ss:fff").Replace(",", "").Replace("\"", "").Replace(Environment.NewLine, "").Replace("\"", ""));
                        csvDatavalue.Append(",");
                        csvDatavalue.AppendFormat("\"{0}\"",response.ToString("dd/MM/yyyy HH:mm:ss:fff").Replace(",", "").Replace("\"", "").Replace(Environment.NewLine, "").Replace("\"", ""));
                        csvDatavalue.Append(",");
                        // Elapsed values use the current culture's number format. Any comma the
                        // formatting produces is removed like in the timestamp fields.
                        csvDatavalue.AppendFormat("\"{0}\"", totalSeconds.ToString().Replace(",", "").Replace("\"", "").Replace(Environment.NewLine, "").Replace("\"", ""));
                        csvDatavalue.Append(",");
                        csvDatavalue.AppendFormat("\"{0}\"", totalMilliSeconds.ToString().Replace(",", "").Replace("\"", "").Replace(Environment.NewLine, "").Replace("\"", ""));
                        csvDatavalue.Append(",");
                        csvDatavalue.Append(status);
                        csvDatavalue.Append(",");
                        csvDatavalue.Append(Environment.NewLine);
                        File.AppendAllText(Application.StartupPath + "\\AmazonLogs\\" + filedtfor + "_Amazonlog.csv", csvDatavalue.ToString());
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Same pattern as QRLog, but writes to the QRStatuslogs folder and is gated on the
        /// statuslog value.
        /// </summary>
        public static void StatusLog(string WriteString)
        {
            try
            {
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                if (Global.f.statuslog.ToString().Trim().ToLower() != "true")
                    return;

                lock (_lock3)
                {

                    if (!Directory.Exists(Application.StartupPath + "\\QRStatuslogs"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\QRStatuslogs");
                        //HIP-91225 - the account running the program gets full control of the logs folders and files.
                        try
                        {
                            DirectoryInfo dInfo = new DirectoryInfo(Application.StartupPath + "\\QRStatuslogs");
                            DirectorySecurity dSecurity = dInfo.GetAccessControl();
                            dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                            dInfo.SetAccessControl(dSecurity);
                        }
                        catch { }
                    }

                    File.AppendAllText(Application.StartupPath + "\\QRStatuslogs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Same pattern as QRLog, but writes to the Webhooklogs folder and is gated on the
        /// webhooklog value.
        /// </summary>
        public static void WebhookLog(string WriteString)
        {
            try
            {
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                if (Global.f.webhooklog.ToString().Trim().ToLower() != "true")
                    return;


                lock (_lock4)
                {

                    if (!Directory.Exists(Application.StartupPath + "\\Webhooklogs"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + "\\Webhooklogs");
                        //HIP-91225 - the account running the program gets full control of the logs folders and files.
                        try
                        {
                            DirectoryInfo dInfo = new DirectoryInfo(Application.StartupPath + "\\Webhooklogs");
                            DirectorySecurity dSecurity = dInfo.GetAccessControl();
                            dSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                            dInfo.SetAccessControl(dSecurity);
                        }
                        catch { }
                    }


                    File.AppendAllText(Application.StartupPath + "\\Webhooklogs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Always writes, with no on/off check. It does not create the logs folder, so if the
        /// folder is missing the append throws and the catch drops the entry.
        /// </summary>
        public static void Log(string WriteString)
        {
            try
            {
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                lock (_lock)
                {
                    File.AppendAllText(Application.StartupPath + "\\logs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Appends to the daily nqrlogs file, which the folder must already hold. It behaves the
        /// same as Write11, and the two share a lock.
        /// </summary>
        public static void Write(string WriteString)
        {
            try
            {
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                lock (_lock)
                {
                    File.AppendAllText(Application.StartupPath + "\\nqrlogs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);
                }
            }
            catch
            { }
        }
        public static void Write11(string WriteString)
        {
            try
            {
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                lock (_lock)
                {
                    File.AppendAllText(Application.StartupPath + "\\nqrlogs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Appends to the daily allqrlogs file under its own lock, so it never waits on Log, Write
        /// or Write11.
        /// </summary>
        public static void Write1(string WriteString)
        {
            try
            {
                string filedtfor = DateTime.Now.Date.ToString("dd-MM-yyyy");
                lock (_lock1)
                {
                    File.AppendAllText(Application.StartupPath + "\\allqrlogs\\" + filedtfor + "_log.txt", Environment.NewLine + WriteString);
                }
            }
            catch
            {

            }
        }
        #endregion methods
    }

    /// <summary>
    /// Plain holder for an outcome: status tells whether an operation succeeded and statusMsg
    /// carries accompanying text. It starts as false and null until set.
    /// </summary>
    public class CommanReturn
    {
        #region objects
        private bool _status;
        private string _statusMsg;
     
        #endregion objects

        #region propeties
        public bool status
        {
            get { return _status; }
            set { _status = value; }
        }
        public string statusMsg
        {
            get { return _statusMsg; }
            set { _statusMsg = value; }
        }
       
        #endregion propeties
    }
}
