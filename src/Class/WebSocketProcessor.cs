/*
 * Keeps one static WebSocket client connected to a payment server and acts on the JSON messages
 * the server pushes. start builds the socket and wires three handlers. Opened sends a connect
 * message, and an accepted connect reply starts RgOffline_CheckState on its own thread. That
 * thread polls the socket state, sends a ping every PingInterval seconds and reopens the socket
 * after a close or when pongs stop. MessageReceived dispatches on Action: status callbacks update
 * the database and replace the status form with a result screen, while media messages download
 * files with up to four attempts each.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebSocket4Net;

namespace QrDisplayPaymentGateway.Class
{
    /// <summary>
    /// All members are static, so every caller shares one connection, one monitor thread and one
    /// log.
    /// </summary>
    public class WebSocketProcessor
    {
        /// <summary>
        /// Line break appended to most log entries. It is the platform newline, so on Windows it is
        /// a carriage return plus a line feed.
        /// </summary>
        public static string vbCrLf = Environment.NewLine;
        /// <summary>
        /// The single socket that every handler and the monitor thread work on. start replaces it
        /// with a new instance on each call, so a reference stored elsewhere would keep pointing at
        /// the old socket.
        /// </summary>
        public static WebSocket Rg_Offline_WebSoc;
        /// <summary>
        /// In-memory log built by InsertLog. The newest entry is at the front and the text is
        /// trimmed near 8000 characters.
        /// </summary>
        public static string RgOffline_Log = "";
        /// <summary>
        /// Set true when the socket opens. Set false when the server rejects the connect, when the
        /// monitor restarts a silent socket, and in Stop and start.
        /// </summary>
        public static bool IsOpen = false;
        /// <summary>
        /// True only after the server accepts the connect message and while the monitor sees the
        /// Open state. Every non-Open state seen by the monitor or the Error handler clears it.
        /// </summary>
        public static bool IsConnected = false;
        /// <summary>
        /// Loop condition of RgOffline_CheckState: clearing it lets the monitor thread leave its
        /// loop at the next check. It is set together with Rg_Offline_Connect on the first accepted
        /// connect reply.
        /// </summary>
        public static bool Rg_Offline = false;
        /// <summary>
        /// Seconds between pings sent by the monitor. Going more than twice this value without a
        /// pong forces a close and reopen. With 20, a ping goes out about every 21 seconds, and a
        /// restart needs more than 40 seconds without a pong.
        /// </summary>
        public static int PingInterval = 20;
        /// <summary>
        /// Works with Rg_Offline so that later accepted connect replies cannot start a second
        /// monitor thread. Only Stop and start reset it.
        /// </summary>
        public static bool Rg_Offline_Connect = false;
        /// <summary>
        /// Text form of the last socket state seen, such as Open or Closed, or the placeholder
        /// written on every reset.
        /// </summary>
        public static string ConnectedStatus = "---";
        /// <summary>
        /// The monitor thread running RgOffline_CheckState, or null when none has been started
        /// since the last reset.
        /// </summary>
        public static Thread thr_RgOffline;

        /// <summary>
        /// Time the last ping was sent, which the monitor compares with PingInterval. It is set at
        /// type load and reset in start and after each forced reopen.
        /// </summary>
        public static DateTime PingTime = DateTime.Now;
        /// <summary>
        /// Time the last ping reply arrived, set by the ping branch of MessageReceived. If it falls
        /// more than two intervals behind at a ping, the monitor reopens the socket.
        /// </summary>
        public static DateTime PongTime = DateTime.Now;
        /// <summary>
        /// Credentials copied in by start and sent in every connect and ping message. They live in
        /// fields because the event handlers and the monitor thread receive no parameters carrying
        /// them.
        /// </summary>
        public static string key = "", posname = "", merchantname = "";

        /// <summary>
        /// Shows the success screen on a new DisPlayQR and completes when its ShowSuccess task
        /// finishes. orderId fills four of the arguments, bankrrn the sixth, and the last is the
        /// literal false. The returned empty string carries no result, and callers here block on
        /// the task with Wait.
        /// </summary>
        public async static Task<String> ShowSuccessAsync(string amount, string orderId, string bankrrn, bool showMsg)
        {
            DisPlayQR o = new DisPlayQR();
            await o.ShowSuccess(amount, orderId, orderId, orderId, orderId, bankrrn, false);
            return "";
        }

        /// <summary>
        /// Failure counterpart of ShowSuccessAsync with the same argument layout: orderId four
        /// times, then the bank reference, then false.
        /// </summary>
        public async static Task<String> ShowFailAsync(string amount, string orderId, string bankrrn, bool showMsg)
        {
            DisPlayQR o = new DisPlayQR();
            await o.ShowFail(amount, orderId, orderId, orderId, orderId, bankrrn, false);
            return "";
        }

        /// <summary>
        /// Returns the last path segment of an absolute URL, without query or fragment, because
        /// LocalPath excludes both. For example, a URL ending in /media/ads/banner.png?v=2 gives
        /// banner.png. Null, empty or blank input gives an empty string. A relative or malformed
        /// URL makes the Uri constructor throw, and callers here leave that to their surrounding
        /// catch blocks.
        /// </summary>
        public static string GetFileNameFromUrl(string url)
        {
            if (String.IsNullOrWhiteSpace(url))
                return "";
            Uri uri = new Uri(url);
            return Path.GetFileName(uri.LocalPath);
        }

        /// <summary>
        /// Tears down the connection: closes the socket, aborts the monitor thread and resets every
        /// flag, so a later start begins fresh. The Close call sits outside any try, so this
        /// expects start to have created the socket first.
        /// </summary>
        public static void Stop()
        {
            Rg_Offline_WebSoc.Close();
            try
            {
                if (thr_RgOffline != null)
                {
                    // Abort raises ThreadAbortException inside RgOffline_CheckState, whose own
                    // catch logs it. Any exception thrown by the Abort call itself is swallowed
                    // here.
                    thr_RgOffline.Abort();
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception)
            {
            }
            // Clearing Rg_Offline also ends the monitor loop at its next check if the thread is
            // still running. Setting Rg_Offline_Connect to false lets the next accepted connect
            // reply start a new monitor.
            IsOpen = false;
            ConnectedStatus = "---";
            IsConnected = false;
            Rg_Offline = false;
            Rg_Offline_Connect = false;
            thr_RgOffline = null;
        }

        /// <summary>
        /// Connects to url, replacing any earlier socket and monitor thread. It aborts the old
        /// thread, closes the old socket if it is open, resets the flags, stores the credentials,
        /// resets the ping and pong times, detaches the old handlers and opens a new socket. The
        /// rest of the setup happens in the Opened and MessageReceived handlers. Any exception is
        /// logged rather than thrown to the caller.
        /// </summary>
        public static void start(string url, string merchantname, string key, string posname)
        {
            try
            {
                try
                {
                    if (thr_RgOffline != null)
                    {
                        thr_RgOffline.Abort();
                    }
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception)
                {
                }

                // Only an Open socket is closed. A socket that is still connecting or already
                // closed is left as it is, and its handlers are detached below before the field is
                // replaced.
                if (Rg_Offline_WebSoc != null && Rg_Offline_WebSoc.State == WebSocketState.Open)
                {
                    Rg_Offline_WebSoc.Close();
                }

                IsOpen = false;
                ConnectedStatus = "---";
                IsConnected = false;
                Rg_Offline = false;
                Rg_Offline_Connect = false;
                thr_RgOffline = null;

                // The class name is needed because the parameters hide the static fields of the
                // same names.
                WebSocketProcessor.key = key;
                WebSocketProcessor.posname = posname;
                WebSocketProcessor.merchantname = merchantname;

                // Resetting both times gives the new connection a full PingInterval before its
                // first ping, and two intervals before a missing pong can force a reopen.
                PingTime = DateTime.Now;
                PongTime = DateTime.Now;
                // Handlers are detached from the previous socket so its late events no longer
                // change the shared flags. On the very first call the field is null and the access
                // throws, and the empty catch lets that pass. Each detach has its own try, so one
                // failure does not skip the others.
                try
                {
                    Rg_Offline_WebSoc.Opened -= new EventHandler(Rg_Offline_WebSoc_Opened);
                }
                catch
                {
                }
                try
                {
                    Rg_Offline_WebSoc.MessageReceived -= new EventHandler<MessageReceivedEventArgs>(Rg_Offline_WebSoc_MessageReceived);
                }
                catch
                {
                }
                try
                {
                    Rg_Offline_WebSoc.Error -= new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(Rg_Offline_WebSoc_Error);
                }
                catch
                {
                }

                Rg_Offline_WebSoc = new WebSocket(url.Contains("://") ? url.Trim() : "ws://" + url.Trim());
                // The handlers read the static field rather than sender, so whatever socket raised
                // the event, they act on the latest socket.
                Rg_Offline_WebSoc.Opened += new EventHandler(Rg_Offline_WebSoc_Opened);
                Rg_Offline_WebSoc.MessageReceived += new EventHandler<MessageReceivedEventArgs>(Rg_Offline_WebSoc_MessageReceived);
                Rg_Offline_WebSoc.Error += new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(Rg_Offline_WebSoc_Error);
                Rg_Offline_WebSoc.Open();
            }
            catch (Exception ex)
            {
                InsertLog(DateTime.Now + "Error During Starting Socket.\n " + ex.Message + vbCrLf);
                InsertLog("---------------------------------------------------------------------------------------------------------------------");
            }
        }


        /// <summary>
        /// Runs when the handshake completes, including reopens made by the monitor thread. It
        /// marks the socket open and sends a connect message with the key, merchant name and POS
        /// name and an empty Msg. The server's answer arrives as a connect action in
        /// MessageReceived, which decides whether the connection counts as established.
        /// </summary>
        public static void Rg_Offline_WebSoc_Opened(object sender, EventArgs e)
        {
            try
            {
                IsOpen = true;
                Rg_Offline_WebSoc.Send(Newtonsoft.Json.JsonConvert.SerializeObject(new IncomingSocketMsgModel() { Action = "connect", Key = key, MerchantName = merchantname, Msg = "", PosName = posname }));
            }
            catch (Exception ex)
            {
                InsertLog(DateTime.Now + "Error During Socket Open. " + ex.Message + vbCrLf);
                InsertLog("---------------------------------------------------------------------------------------------------------------------");
            }
        }

        /// <summary>
        /// Parses each text frame as OutSocketMsgModel and branches on Action after trimming and
        /// lower-casing it, so Connect and " connect " both match. Unknown actions are ignored. A
        /// null Action, malformed JSON or any uncaught failure inside a branch ends handling of
        /// that frame, and the outer catch logs it. The branches use their own try blocks where one
        /// failed step should not stop the rest.
        /// </summary>
        public static void Rg_Offline_WebSoc_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                OutSocketMsgModel onr = Newtonsoft.Json.JsonConvert.DeserializeObject<OutSocketMsgModel>(e.Message);
                //1)Connect

                if (onr.Action.ToString().Trim().ToLower() == "connect")
                {
                    InsertLog(DateTime.Now + " Success Connect into the WebSocket. \n " + e.Message + vbCrLf);
                    InsertLog("---------------------------------------------------------------------------------------------------------------------");

                    // IsResponse decides acceptance. When it is true the connection is marked up,
                    // and the monitor thread starts only if neither flag is set yet. Reconnects
                    // made later by the monitor produce fresh connect replies, but those replies
                    // find the flags already set and start no second thread.
                    if (onr.IsResponse)
                    {
                        IsConnected = true;
                        ConnectedStatus = Rg_Offline_WebSoc.State.ToString();
                        if (Rg_Offline == false && Rg_Offline_Connect == false)
                        {
                            Rg_Offline_Connect = true;
                            Rg_Offline = true;
                            try
                            {
                                if (thr_RgOffline != null)
                                {
                                    thr_RgOffline.Abort();
                                }
                            }
                            catch (ThreadAbortException)
                            {
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                thr_RgOffline = null;
                                // The new thread runs RgOffline_CheckState, which loops while
                                // Rg_Offline stays true. The flag was set just above, so the loop
                                // starts at once.
                                thr_RgOffline = new Thread(RgOffline_CheckState);
                                thr_RgOffline.Start();
                            }
                            catch (Exception ex)
                            {
                                InsertLog(DateTime.Now + " RgOffline State Error: " + ex.Message + vbCrLf);
                                InsertLog("---------------------------------------------------------------------------------------------------------------------");
                            }
                            InsertLog("New thr_RgOffline Thread: " + vbCrLf);
                        }
                    }
                    else
                    {
                        // A rejected connect closes the socket. If a monitor thread is already
                        // running from an earlier accepted connect, its Closed branch reopens the
                        // socket about every three seconds, and each reopen sends a new connect.
                        // If no monitor is running, the socket stays closed until start is called
                        // again.
                        IsOpen = false;
                        try
                        {
                            Rg_Offline_WebSoc.Close();
                        }
                        catch
                        {
                        }
                        ConnectedStatus = Rg_Offline_WebSoc.State.ToString();
                        IsConnected = false;
                    }
                }
                else if (onr.Action.ToString().Trim().ToLower() == "trans_status")
                {
                    // dt holds the receive time. It is passed to the Writer log as the start time
                    // and later becomes either the fallback or the converted transaction time.
                    DateTime dt = DateTime.Now;
                    // This text goes only to the Writer log: two leading newlines, a Response
                    // header with the time, a separator and the raw frame. The log entry is keyed
                    // by the lower-cased seller order id and tagged SOCKET, while InsertLog gets a
                    // one-line copy.
                    StringBuilder log = new StringBuilder();
                    log.Append(Environment.NewLine);
                    log.Append(Environment.NewLine);
                    log.AppendLine("Response: " + DateTime.Now.ToString());
                    log.AppendLine("-----");
                    log.AppendLine(e.Message);
                    InsertLog(DateTime.Now + " Amazon Callback Message: " + e.Message + vbCrLf);
                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                    // The payload is a JSON string inside Msg, so it is parsed a second time into
                    // the callback model. A null sellerOrderId throws in the next lines, and the
                    // outer catch logs it.
                    var mj = Newtonsoft.Json.JsonConvert.DeserializeObject<AmazonCallbackMessageModel>(onr.Msg);
                    Writer.AmazonLog(log.ToString(), true, "GENERAL", mj.sellerOrderId.ToLower().Trim(), dt, DateTime.Now, "SOCKET");
                    System.Data.DataTable dtTrans = Database.Select("SELECT * FROM YesBankLiveAmazonTransTBL Where local_transaction_id = '" + mj.sellerOrderId.ToLower().Trim().Replace("'", "''") + "' ");
                    // A null table, or a row count other than one, ends the branch after logging.
                    // Only a single match for the trimmed, lower-cased sellerOrderId is updated,
                    // with single quotes doubled inside the SQL literal.
                    if (dtTrans != null)
                    {
                        if (dtTrans.Rows.Count == 1)
                        {
                            // The stored row supplies the identifiers and amounts the update calls
                            // need. Only the time, status and UTR come from the callback.
                            string txnId = "", rrn = "", token = "", amount = "", crtdt = "";
                            txnId = dtTrans.Rows[0]["transaction_id"].ToString();
                            rrn = dtTrans.Rows[0]["rrn"].ToString();
                            token = dtTrans.Rows[0]["Token"].ToString();
                            amount = dtTrans.Rows[0]["amount"].ToString();
                            crtdt = dtTrans.Rows[0]["created_date"].ToString();
                            string type = dtTrans.Rows[0]["PaymentType"].ToString();
                            string tokenId = dtTrans.Rows[0]["token_id"].ToString();
                            string paidAmount = dtTrans.Rows[0]["paid_amount"].ToString();
                            string orderId = dtTrans.Rows[0]["order_id"].ToString();

                            DateTime crtd = dt;
                            try
                            {
                                // transactionDate is in Unix milliseconds. It is turned into UTC
                                // and then into India Standard Time, and that time's default
                                // string replaces the stored created_date. If the lookup or the
                                // conversion throws, crtdt becomes the raw millisecond number as
                                // text, so the stored format then differs.
                                DateTimeOffset dt1 = DateTimeOffset.FromUnixTimeMilliseconds(mj.transactionDate);
                                crtd = dt1.UtcDateTime;
                                TimeZoneInfo myZone = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
                                if (myZone == null)
                                {
                                    crtdt = crtd.ToString();
                                }
                                dt = TimeZoneInfo.ConvertTimeFromUtc(crtd, myZone);
                                crtdt = dt.ToString();
                            }
                            catch
                            {
                                long dt1 = mj.transactionDate;
                                crtdt = dt1.ToString();
                            }

                            String status = "";
                            // A missing nested object makes these reads throw, and the catch turns
                            // that into an empty status or UTR. An empty status falls through to
                            // the last branch below.
                            try
                            {
                                status = mj.status.status.ToString();
                            }
                            catch
                            {
                                status = "";
                            }

                            String utr = "";
                            try
                            {
                                utr = mj.transactionUtr.ToString();
                            }
                            catch
                            {
                                utr = "";
                            }
                            if (status == null) { status = ""; }

                            // Statuses are compared trimmed and lower-cased, so " SUCCESS "
                            // matches success. Four values, including pending, take the success
                            // path. That path updates the row through UpdateDataStatus with the
                            // table name, the raw Msg and the UTR, closes any open status form for
                            // this order, and shows the success screen with the paid amount.
                            if (status.ToString().ToLower().Trim() == "s"
                                || status.ToString().ToLower().Trim() == "success" 
                                || status.ToString().ToLower().Trim() == "0000"
                                || status.ToString().ToLower().Trim() == "pending")
                            {
                                Database.UpdateDataStatus("YesBankLiveAmazonTransTBL", tokenId, onr.Msg, type, orderId, utr, txnId, rrn, token, amount, crtdt);
                                
                                try
                                {

                                    // Open forms are copied into a list first because closing a
                                    // form removes it from Application.OpenForms, and changing
                                    // that collection while enumerating it throws.
                                    List<Form> OpenForms = new List<Form>();
                                    foreach (Form f in Application.OpenForms)
                                        OpenForms.Add(f);

                                    foreach (Form f in OpenForms)
                                    {
                                        try
                                        {
                                            // A form matches when its Name is checkstatus,
                                            // ignoring case, and its orderId equals the row's
                                            // order_id after trimming and lower-casing. The cast
                                            // runs only after the name has matched, because &&
                                            // stops at the first false test.
                                            if (f.Name.ToString().Trim().ToLower() == "checkstatus".ToString().Trim().ToLower() &&
                                                ((Forms.CheckStatus)f).orderId.ToLower().Trim() == orderId.ToString().Trim().ToLower())
                                            {
                                                // The form is first closed directly from this socket
                                                // thread, with any error ignored. It is then closed
                                                // and disposed on the UI thread through
                                                // Global.mainform.Invoke, which waits until the UI
                                                // thread has run the delegate. Failures in either
                                                // step are swallowed, so the result screen still
                                                // appears.
                                                try
                                                {
                                                    f.Close();
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    Global.mainform.Invoke((MethodInvoker)delegate { f.Close(); f.Dispose(); });
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                try
                                {
                                    // Wait makes this handler finish only after the screen's task
                                    // does. Any error, which Wait wraps in an AggregateException,
                                    // is swallowed.
                                    ShowSuccessAsync(paidAmount, orderId, utr, false).Wait();
                                }
                                catch
                                {
                                }
                            }
                            else if (status.ToString().ToLower().Trim() == "f" 
                                || status.ToString().ToLower().Trim() == "fail"
                                || status.ToString().ToLower().Trim() == "failure"
                                || status.ToString().ToLower().Trim() == "failed"
                                || status.ToString().ToLower().Trim() == "5000" 
                                || status.ToString().ToLower().Trim() == "cancelled")
                            {
                                // Six values, including cancelled, take the failure path. It
                                // repeats the success path's update and form closing but shows the
                                // fail screen instead.
                                Database.UpdateDataStatus("YesBankLiveAmazonTransTBL", tokenId, onr.Msg, type, orderId, utr, txnId, rrn, token, amount, crtdt);
                                
                                try
                                {
                                    List<Form> OpenForms = new List<Form>();
                                    foreach (Form f in Application.OpenForms)
                                        OpenForms.Add(f);

                                    foreach (Form f in OpenForms)
                                    {
                                        try
                                        {
                                            if (f.Name.ToString().Trim().ToLower() == "checkstatus".ToString().Trim().ToLower() &&
                                                ((Forms.CheckStatus)f).orderId.ToLower().Trim() == orderId.ToString().Trim().ToLower())
                                            {
                                                try
                                                {
                                                    f.Close();
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    Global.mainform.Invoke((MethodInvoker)delegate { f.Close(); f.Dispose(); });
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                try
                                {
                                    ShowFailAsync(paidAmount, orderId, utr, false).Wait();
                                }
                                catch
                                {
                                }
                            }
                            else if (status.ToString().ToLower().Trim() == "pgc"
                                || status.ToString().ToLower().Trim() == "1005")
                            {
                                // pgc, 1005 and every unlisted or empty status only record the
                                // response through UpdateDataStatusResponse, which takes no table
                                // name. The forms and screens are left alone, and this branch and
                                // the final else make the same call.
                                Database.UpdateDataStatusResponse(tokenId, onr.Msg, type, orderId, utr, txnId, rrn, token, amount, crtdt);
                            }
                            else
                            {
                                Database.UpdateDataStatusResponse(tokenId, onr.Msg, type, orderId, utr, txnId, rrn, token, amount, crtdt);
                            }
                        }
                    }
                }
                else if (onr.Action.ToString().Trim().ToLower() == "softpos_status")
                {
                    // The second callback shape. Msg is parsed into the soft POS callback model,
                    // and the transaction is looked up by its cf_payment_id, trimmed, lower-cased
                    // and with quotes doubled. A null payment id throws, and the outer catch logs
                    // it.
                    InsertLog(DateTime.Now + " CashFree SoftPos Callback Message: " + e.Message + vbCrLf);
                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                    var cf = Newtonsoft.Json.JsonConvert.DeserializeObject<CashFreeSoftPosCallbackModel>(onr.Msg);
                    System.Data.DataTable dtSoftPos = Database.Select("SELECT * FROM YesBankLiveAmazonTransTBL Where local_transaction_id = '" + cf.data.payment.cf_payment_id.ToLower().Trim().Replace("'", "''") + "' ");
                    // The null check and the one-row rule are joined in a single condition here.
                    // The outcome matches the trans_status branch: anything but exactly one row
                    // does nothing further.
                    if (dtSoftPos != null && dtSoftPos.Rows.Count == 1)
                    {
                        string txnId = "", rrn = "", token = "", amount = "", crtdt = "";
                        txnId = dtSoftPos.Rows[0]["transaction_id"].ToString();
                        rrn = dtSoftPos.Rows[0]["rrn"].ToString();
                        token = dtSoftPos.Rows[0]["Token"].ToString();
                        amount = dtSoftPos.Rows[0]["amount"].ToString();
                        crtdt = dtSoftPos.Rows[0]["created_date"].ToString();
                        string type = dtSoftPos.Rows[0]["PaymentType"].ToString();
                        string tokenId = dtSoftPos.Rows[0]["token_id"].ToString();
                        string paidAmount = dtSoftPos.Rows[0]["paid_amount"].ToString();
                        string orderId = dtSoftPos.Rows[0]["order_id"].ToString();
                        string bankRef = "";
                        string status = "";

                        // payment_time is parsed with Convert.ToDateTime, which uses the current
                        // culture. If the value is missing or cannot be parsed, crtdt becomes
                        // empty rather than keeping the stored created_date.
                        try
                        {
                            crtdt = Convert.ToDateTime(cf.data.payment.payment_time).ToString();
                        }
                        catch
                        {
                            crtdt = "";
                        }
                        try
                        {
                            status = cf.data.payment.payment_status.ToString();
                        }
                        catch
                        {
                            status = "";
                        }
                        // The callback's UPI id replaces the stored rrn, and rrn becomes empty
                        // when the id is absent, so the stored rrn is never passed on from this
                        // branch. bankRef plays the role that the UTR plays in trans_status.
                        try
                        {
                            rrn = cf.data.payment.payment_method.upi.upi_id.ToString();
                        }
                        catch
                        {
                            rrn = "";
                        }
                        try
                        {
                            bankRef = cf.data.payment.bank_reference.ToString();
                        }
                        catch
                        {
                            bankRef = "";
                        }
                        // order_id is also replaced by the callback's order id, or emptied when it
                        // is missing. This value is what the status forms are matched against and
                        // what the update and result screens receive.
                        try
                        {
                            orderId = cf.data.order.order_id.ToString();
                        }
                        catch
                        {
                            orderId = "";
                        }
                        if (status == null) { status = ""; }

                        // From here the logic repeats trans_status: the same status lists and the
                        // same update calls, with bankRef in the UTR position.
                        if (status.ToString().ToLower().Trim() == "s"
                            || status.ToString().ToLower().Trim() == "success"
                            || status.ToString().ToLower().Trim() == "0000"
                            || status.ToString().ToLower().Trim() == "pending")
                        {
                            Database.UpdateDataStatus("YesBankLiveAmazonTransTBL", tokenId, onr.Msg, type, orderId, bankRef, txnId, rrn, token, amount, crtdt);

                            try
                            {
                                List<Form> OpenForms = new List<Form>();
                                foreach (Form f in Application.OpenForms)
                                    OpenForms.Add(f);

                                foreach (Form f in OpenForms)
                                {
                                    try
                                    {
                                        if (f.Name.ToString().Trim().ToLower() == "checkstatus".ToString().Trim().ToLower() &&
                                            ((Forms.CheckStatus)f).orderId.ToLower().Trim() == orderId.ToString().Trim().ToLower())
                                        {
                                            try
                                            {
                                                f.Close();
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                Global.mainform.Invoke((MethodInvoker)delegate { f.Close(); f.Dispose(); });
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }

                            try
                            {
                                ShowSuccessAsync(paidAmount, orderId, bankRef, false).Wait();
                            }
                            catch
                            {
                            }
                        }
                        else if (status.ToString().ToLower().Trim() == "f"
                            || status.ToString().ToLower().Trim() == "fail"
                            || status.ToString().ToLower().Trim() == "failure"
                            || status.ToString().ToLower().Trim() == "failed"
                            || status.ToString().ToLower().Trim() == "5000"
                            || status.ToString().ToLower().Trim() == "cancelled")
                        {
                            Database.UpdateDataStatus("YesBankLiveAmazonTransTBL", tokenId, onr.Msg, type, orderId, bankRef, txnId, rrn, token, amount, crtdt);

                            try
                            {
                                List<Form> OpenForms = new List<Form>();
                                foreach (Form f in Application.OpenForms)
                                    OpenForms.Add(f);

                                foreach (Form f in OpenForms)
                                {
                                    try
                                    {
                                        if (f.Name.ToString().Trim().ToLower() == "checkstatus".ToString().Trim().ToLower() &&
                                            ((Forms.CheckStatus)f).orderId.ToLower().Trim() == orderId.ToString().Trim().ToLower())
                                        {
                                            try
                                            {
                                                f.Close();
                                            }
                                            catch
                                            {
                                            }
                                            try
                                            {
                                                Global.mainform.Invoke((MethodInvoker)delegate { f.Close(); f.Dispose(); });
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }

                            try
                            {
                                ShowFailAsync(paidAmount, orderId, bankRef, false).Wait();
                            }
                            catch
                            {
                            }
                        }
                        else if (status.ToString().ToLower().Trim() == "pgc"
                            || status.ToString().ToLower().Trim() == "1005")
                        {
                            Database.UpdateDataStatusResponse(tokenId, onr.Msg, type, orderId, bankRef, txnId, rrn, token, amount, crtdt);
                        }
                        else
                        {
                            Database.UpdateDataStatusResponse(tokenId, onr.Msg, type, orderId, bankRef, txnId, rrn, token, amount, crtdt);
                        }
                    }
                }
                else if (onr.Action.ToString().Trim().ToLower() == "ping")
                {
                    // Only the reply time is recorded. The monitor thread compares it with
                    // PingTime to decide whether the server has gone silent.
                    PongTime = DateTime.Now;
                    InsertLog("Pong: " + DateTime.Now + vbCrLf);
                }
                else if (onr.Action.ToString().Trim().ToLower() == "images")
                {
                    // A missing or empty list is only logged, so the stored list file and adArray
                    // keep their previous contents.
                    if (onr.Images != null)
                    {
                        if (onr.Images.Count >= 1)
                        {
                            // Images are ordered by Position ascending, so the saved list and
                            // adArray follow that order rather than the order sent. Each image is
                            // saved under Assets\Images with its URL file name. Two URLs with the
                            // same file name therefore write to one file, and its path is listed
                            // twice.
                            List<SendImageModel> l = onr.Images.OrderBy(image => image.Position).ToList();
                            List<string> path = new List<string>();
                            for (int i = 0; i < l.Count; i++)
                            {
                                string DownloadPath = l[i].Path;
                                string saveName = GetFileNameFromUrl(DownloadPath);

                                string dirPath = Application.StartupPath + @"\Assets\Images\";
                                // The folder is created on first use and given a rule allowing the
                                // Everyone group full control, inherited by its direct files and
                                // subfolders. A failure to set the rule is ignored; only the
                                // existence check below decides whether downloading goes on.
                                try
                                {
                                    if (!Directory.Exists(dirPath))
                                    {
                                        Directory.CreateDirectory(dirPath);

                                        try
                                        {
                                            DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                                            DirectorySecurity dirSec = dirInfo.GetAccessControl();
                                            dirSec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                                            dirInfo.SetAccessControl(dirSec);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                if (!Directory.Exists(dirPath))
                                {
                                    InsertLog(DateTime.Now + " Error in creating an directory." + vbCrLf);
                                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                }
                                else
                                {
                                    // Attempt j counts from 1. Each failure is logged, and
                                    // attempts 1 to 3 sleep two seconds before retrying. An image
                                    // that never downloads costs four requests and six seconds of
                                    // sleep, and it is then skipped without being added to path.
                                    int j = 0;
                                    saveName = dirPath + saveName;
                                    while (true)
                                    {
                                        j++;
                                        // SecurityProtocol is a process-wide setting, so each
                                        // assignment here also governs every other request the
                                        // program makes afterwards.
                                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                                        WebRequest request = WebRequest.Create(DownloadPath);
                                        request.Method = "GET";
                                        try
                                        {
                                            using (WebResponse response = request.GetResponse())
                                            {
                                                using (Stream responseStream = response.GetResponseStream())
                                                {
                                                    // FileMode.Create overwrites an existing file of the
                                                    // same name, so every images message downloads every
                                                    // file afresh.
                                                    using (Stream fileStream = new FileStream(saveName, FileMode.Create))
                                                    {
                                                        responseStream.CopyTo(fileStream);
                                                    }
                                                }
                                            }
                                            path.Add(saveName);
                                            InsertLog(DateTime.Now + " Image is downloaded. Path: " + DownloadPath + vbCrLf);
                                            InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                            InsertLog(DateTime.Now + " Image file cannot be downloaded. RetryNo: " + j + vbCrLf);
                                            InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                            if (j < 4)
                                            {
                                                Thread.Sleep(2000);
                                                continue;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            // The list file is rewritten with only the images that downloaded, in
                            // Position order, and the same paths go to Global.f.adArray. If every
                            // download in a message fails, both end up empty.
                            File.WriteAllLines(Application.StartupPath + @"\storage\advertisement.txt", path);
                            Global.f.adArray = path.ToArray();
                        }
                        else
                        {
                            InsertLog(DateTime.Now + "  Image Model List Length Is 0." + vbCrLf);
                            InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        }
                    }
                    else
                    {
                        InsertLog(DateTime.Now + "  Image Model List Is NULL." + vbCrLf);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                    }
                }
                else if (onr.Action.ToString().Trim().ToLower() == "audios")
                {
                    // A missing or empty list is only logged, and nothing is played.
                    if (onr.Audios != null)
                    {
                        if (onr.Audios.Count >= 1)
                        {
                            // Audios are processed in the order sent, and each is queued for
                            // playback as soon as it is ready. Playback of earlier files can
                            // therefore overlap the downloads of later ones.
                            for (int i = 0; i < onr.Audios.Count; i++)
                            {
                                string savePath = "";
                                string DownloadPath = onr.Audios[i].DownloadPath;
                                savePath = GetFileNameFromUrl(DownloadPath);

                                string dirPath = Application.StartupPath + @"\Assets\Audios\";
                                try
                                {
                                    if (!Directory.Exists(dirPath))
                                    {
                                        Directory.CreateDirectory(dirPath);
                                        try
                                        {
                                            DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                                            DirectorySecurity dirSec = dirInfo.GetAccessControl();
                                            dirSec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                                            dirInfo.SetAccessControl(dirSec);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                                catch
                                {
                                }

                                if (!Directory.Exists(dirPath))
                                {
                                    InsertLog(DateTime.Now + " Error in creating an directory..." + vbCrLf);
                                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                }
                                else
                                {
                                    // isDownload starts true for a missing file. An existing file
                                    // whose length equals FileSize is reused without a request;
                                    // for example, FileSize 48213 with a stored file of 48213
                                    // bytes skips the download. A file of any other size is marked
                                    // isExist and replaced. isPlayable becomes false only when all
                                    // four attempts fail.
                                    bool isExist = false, isDownload = true, isPlayable = true;
                                    
                                    savePath = dirPath + savePath;
                                    if (File.Exists(savePath))
                                    {
                                        FileInfo fi = new FileInfo(savePath);
                                        if (fi.Length == onr.Audios[i].FileSize)
                                        {
                                            isDownload = false;
                                        }
                                        else
                                        {
                                            isDownload = true;
                                            isExist = true;
                                        }
                                    }

                                    if (isDownload)
                                    {
                                        int j = 0;
                                        while (true)
                                        {
                                            j++;
                                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                                            WebRequest request = WebRequest.Create(DownloadPath);
                                            request.Method = "GET";
                                            try
                                            {
                                                // Both branches download the same way; the isExist
                                                // branch deletes the stale file first.
                                                if (isExist)
                                                {
                                                    if (File.Exists(savePath))
                                                    {
                                                        File.Delete(savePath);
                                                    }
                                                    using (WebResponse response = request.GetResponse())
                                                    {
                                                        using (Stream responseStream = response.GetResponseStream())
                                                        {
                                                            using (Stream fileStream = new FileStream(savePath, FileMode.Create))
                                                            {
                                                                responseStream.CopyTo(fileStream);
                                                            }
                                                        }
                                                    }
                                                    InsertLog(DateTime.Now + " Audio is downloaded at : " + DownloadPath + vbCrLf);
                                                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                                }
                                                else
                                                {
                                                    using (WebResponse response = request.GetResponse())
                                                    {
                                                        using (Stream responseStream = response.GetResponseStream())
                                                        {
                                                            using (Stream fileStream = new FileStream(savePath, FileMode.Create))
                                                            {
                                                                responseStream.CopyTo(fileStream);
                                                            }
                                                        }
                                                    }
                                                    InsertLog(DateTime.Now + " Audio is downloaded at : " + DownloadPath + vbCrLf);
                                                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                                }
                                                break;
                                            }
                                            catch (Exception)
                                            {
                                                InsertLog(DateTime.Now + " Audio File Cannot Be Download. RetryNo: " + j + vbCrLf);
                                                InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                                // Same retry rule as for images: up to four attempts
                                                // with two-second pauses. After the fourth failure
                                                // the file is not played.
                                                if (j < 4)
                                                {
                                                    Thread.Sleep(2000);
                                                    continue;
                                                }
                                                isPlayable = false;
                                                break;
                                            }
                                        }
                                    }
                                    // Playback is queued on the thread pool, so this handler does
                                    // not wait for it. savePath is declared inside the loop body,
                                    // so each queued lambda captures its own file path rather than
                                    // the last one.
                                    if (isPlayable)
                                        ThreadPool.QueueUserWorkItem(o =>
                                        {
                                            AudioProcessor obj = new AudioProcessor();
                                            obj.PlayAudio(savePath);
                                        });
                                }
                            }
                        }
                        else
                        {
                            InsertLog(DateTime.Now + "  Audio Model List Length Is 0." + vbCrLf);
                            InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        }
                    }
                    else
                    {
                        InsertLog(DateTime.Now + "  Audio Model List Is NULL." + vbCrLf);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                    }
                }
                else if (onr.Action.ToString().Trim().ToLower() == "updatefile")
                {
                    // updatefile messages are only logged; no file is changed.
                    InsertLog(DateTime.Now + " File Update: " + e.Message + System.Environment.NewLine);
                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                }
                else if (onr.Action.ToString().Trim().ToLower() == "dqrmatrix")
                {
                    InsertLog(DateTime.Now + " Dqr Matrix: " + e.Message + System.Environment.NewLine);
                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                    // A missing or empty matrix returns before anything is touched, so the stored
                    // matrix survives such a message.
                    if (onr.DqrInfo == null)
                        return;
                    if (onr.DqrInfo.CategoryData == null)
                        return;
                    if (onr.DqrInfo.CategoryData.Count <= 0)
                        return;

                    // All stored matrix rows are deleted before any folder check or download. If a
                    // later folder check returns or downloads fail, the table stays empty or
                    // partial until the next dqrmatrix message.
                    Database.Execute("Delete FROM DqrMatrixTbl");
                    string Images = Application.StartupPath + @"\Images";
                    // Six category folders are created under Images. Each is checked below, and
                    // the first missing one logs and returns, which skips every category, not just
                    // the affected one.
                    GlobalStatic.CreateDirectory(Images);

                    if (!Directory.Exists(Images))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory." + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }

                    string BannerImages = Images + @"\BannerImages\";
                    GlobalStatic.CreateDirectory(BannerImages);

                    string TableImages = Images + @"\TableImages\";
                    GlobalStatic.CreateDirectory(TableImages);

                    string SilkColorImages = Images + @"\SilkColorImages\";
                    GlobalStatic.CreateDirectory(SilkColorImages);

                    string LogoImages = Images + @"\LogoImages\";
                    GlobalStatic.CreateDirectory(LogoImages);

                    string ExampleImages = Images + @"\ExampleImages\";
                    GlobalStatic.CreateDirectory(ExampleImages);

                    string ImpsLogoImages = Images + @"\ImpsLogoImages\";
                    GlobalStatic.CreateDirectory(ImpsLogoImages);

                    if (!Directory.Exists(Images))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory." + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }
                    if (!Directory.Exists(BannerImages))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory. BannerImages" + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }
                    if (!Directory.Exists(TableImages))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory. TableImages" + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }
                    if (!Directory.Exists(SilkColorImages))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory. SilkColorImages" + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }
                    if (!Directory.Exists(LogoImages))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory. LogoImages" + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }
                    if (!Directory.Exists(ExampleImages))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory. ExampleImages" + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }
                    if (!Directory.Exists(ImpsLogoImages))
                    {
                        InsertLog(DateTime.Now + " Error in creating an directory. ImpsLogoImages" + System.Environment.NewLine);
                        InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        return;
                    }
                    // Each category is handled inside its own try. A failure such as a malformed
                    // URL ends only that category, and the loop moves on to the next.
                    for (int i = 0; i < onr.DqrInfo.CategoryData.Count; i++)
                    {
                        try
                        {
                            if (onr.DqrInfo.CategoryData[i].ImageData == null)
                                continue;
                            if (onr.DqrInfo.CategoryData[i].ImageData.Count <= 0)
                                continue;

                            string CategoryName = "";
                            string DQRName = "";
                            string AddQr = "";
                            string ImageWidth = "";
                            string ImageHeight = "";
                            string Center = "";
                            string ImagePositionX = "";
                            string ImagePositionY = "";
                            string ExampleText = "";
                            string FontFamily = "";
                            string FontColor = "";
                            string FontSize = "";
                            string TextPositionX = "";
                            string TextPositionY = "";

                            // Each field read is wrapped so that a null value, whose ToString
                            // throws, keeps the empty default instead of ending the category.
                            // CategoryName is the only required field.
                            try { CategoryName = onr.DqrInfo.CategoryData[i].CategoryName.ToString(); } catch { }
                            if (String.IsNullOrWhiteSpace(CategoryName))
                            {
                                InsertLog(DateTime.Now + " Error in DQR CategoryName is null. CategoryNo: " + i + System.Environment.NewLine);
                                InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                continue;
                            }
                            // Only six category names are accepted, compared trimmed and
                            // lower-cased. Each maps to one folder below, so an accepted name
                            // always yields a save path.
                            if (CategoryName.ToString().ToLower().Trim() != "impslogo"
                                && CategoryName.ToString().ToLower().Trim() != "silkcolor"
                                && CategoryName.ToString().ToLower().Trim() != "table"
                                && CategoryName.ToString().ToLower().Trim() != "example"
                                && CategoryName.ToString().ToLower().Trim() != "logo"
                                && CategoryName.ToString().ToLower().Trim() != "banner")
                            {
                                InsertLog(DateTime.Now + " Error in DQR CategoryName is not valid. CategoryNo: " + i + System.Environment.NewLine);
                                InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                continue;
                            }
                            try { DQRName = onr.DqrInfo.CategoryData[i].DQRName.ToString(); } catch { }
                            try { AddQr = onr.DqrInfo.CategoryData[i].AddQr.ToString(); } catch { }
                            try { ImageWidth = onr.DqrInfo.CategoryData[i].ImageWidth.ToString(); } catch { }
                            try { ImageHeight = onr.DqrInfo.CategoryData[i].ImageHeight.ToString(); } catch { }
                            try { Center = onr.DqrInfo.CategoryData[i].Center.ToString(); } catch { }
                            try { ImagePositionX = onr.DqrInfo.CategoryData[i].ImagePositionX.ToString(); } catch { }
                            try { ImagePositionY = onr.DqrInfo.CategoryData[i].ImagePositionY.ToString(); } catch { }
                            try { ExampleText = onr.DqrInfo.CategoryData[i].ExampleText.ToString(); } catch { }
                            try { FontFamily = onr.DqrInfo.CategoryData[i].FontFamily.ToString(); } catch { }
                            try { FontColor = onr.DqrInfo.CategoryData[i].FontColor.ToString(); } catch { }
                            try { FontSize = onr.DqrInfo.CategoryData[i].FontSize.ToString(); } catch { }
                            try { TextPositionX = onr.DqrInfo.CategoryData[i].TextPositionX.ToString(); } catch { }
                            try { TextPositionY = onr.DqrInfo.CategoryData[i].TextPositionY.ToString(); } catch { }
                            // Every image in a category shares that category's layout fields; only
                            // the name, file name and path differ from row to row.
                            for (int j = 0; j < onr.DqrInfo.CategoryData[i].ImageData.Count; j++)
                            {
                                string SavePath = "";
                                string DownloadPath = "";
                                string Name = "";
                                string FileName = "";
                                try { FileName = onr.DqrInfo.CategoryData[i].ImageData[j].FileName; } catch { }
                                try { Name = onr.DqrInfo.CategoryData[i].ImageData[j].Name; } catch { }
                                try { DownloadPath = onr.DqrInfo.CategoryData[i].ImageData[j].FilePath; } catch { }

                                if (CategoryName.ToString().ToLower().Trim() == "banner")
                                {
                                    SavePath = BannerImages + GetFileNameFromUrl(DownloadPath);
                                }
                                else if (CategoryName.ToString().ToLower().Trim() == "logo")
                                {
                                    SavePath = LogoImages + GetFileNameFromUrl(DownloadPath);
                                }
                                else if (CategoryName.ToString().ToLower().Trim() == "table")
                                {
                                    SavePath = TableImages + GetFileNameFromUrl(DownloadPath);
                                }
                                else if (CategoryName.ToString().ToLower().Trim() == "silkcolor")
                                {
                                    SavePath = SilkColorImages + GetFileNameFromUrl(DownloadPath);
                                }
                                else if (CategoryName.ToString().ToLower().Trim() == "impslogo")
                                {
                                    SavePath = ImpsLogoImages + GetFileNameFromUrl(DownloadPath);
                                }
                                else if (CategoryName.ToString().ToLower().Trim() == "example")
                                {
                                    SavePath = ExampleImages + GetFileNameFromUrl(DownloadPath);
                                }

                                // An image with no download URL is logged and skipped. The empty
                                // URL gave an empty file name above, so SavePath is only the
                                // folder.
                                if (String.IsNullOrWhiteSpace(DownloadPath))
                                {
                                    InsertLog(DateTime.Now + " Error in DQR CategoryName is null. CategoryNo: " + i
                                        + " ImageNo: " + j + System.Environment.NewLine);
                                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                    continue;

                                }

                                try
                                {
                                    // Same four-attempt retry as the other downloads. A row is
                                    // inserted only after its file is written, so each inserted
                                    // row points at a file just saved.
                                    int jj = 0;
                                    while (true)
                                    {
                                        jj++;
                                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                                        WebRequest request = WebRequest.Create(DownloadPath);
                                        request.Method = "GET";
                                        try
                                        {

                                            using (WebResponse response = request.GetResponse())
                                            {
                                                using (Stream responseStream = response.GetResponseStream())
                                                {
                                                    using (Stream fileStream = new FileStream(SavePath, FileMode.Create))
                                                    {
                                                        responseStream.CopyTo(fileStream);
                                                    }
                                                }
                                            }

                                            // The row holds the receive time, the category fields,
                                            // the image's name and file name, the local path and
                                            // eight empty strings. If the insert throws, the catch
                                            // counts it as a failed attempt, so the file is
                                            // fetched again and the insert retried.
                                            Database.InsertDQRTbl(DateTime.Now.ToString(), CategoryName, DQRName, AddQr, ImageWidth, ImageHeight, Center, ImagePositionX, ImagePositionY,
                                                ExampleText, FontFamily, FontColor, FontSize, TextPositionX, TextPositionY, Name, FileName, SavePath, "", "", "", "", "", "", "", "");

                                            InsertLog(DateTime.Now + " Image Is Downloaded. Path: " + DownloadPath + System.Environment.NewLine);
                                            InsertLog("---------------------------------------------------------------------------------------------------------------------");

                                            break;
                                        }
                                        catch (Exception)
                                        {
                                            InsertLog(DateTime.Now + " Error DQR Image File Not Download. CategoryNo: " + i + " ImageNo: " + j + " RetryNo: " + jj + System.Environment.NewLine);
                                            InsertLog("---------------------------------------------------------------------------------------------------------------------");

                                            if (jj < 4)
                                            {
                                                Thread.Sleep(2000);
                                                continue;
                                            }
                                            break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    InsertLog(DateTime.Now + " Error DQR Image File Not Download. " + ex.Message + System.Environment.NewLine);
                                    InsertLog("---------------------------------------------------------------------------------------------------------------------");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            InsertLog(DateTime.Now + " Error DQRMatrix Download: " + ex.Message + System.Environment.NewLine);
                            InsertLog("---------------------------------------------------------------------------------------------------------------------");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLog(DateTime.Now + " Error RG Offline Message Received: " + ex.Message + vbCrLf);
                InsertLog("---------------------------------------------------------------------------------------------------------------------");
            }
        }


        /// <summary>
        /// Called by the socket on transport errors. If the socket is no longer Open, the
        /// connection is marked down so status readers see it at once, and reconnecting is left to
        /// the monitor thread. The exception message is logged in either case.
        /// </summary>
        public static void Rg_Offline_WebSoc_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            try
            {
                if (Rg_Offline_WebSoc.State != WebSocketState.Open)
                {
                    IsConnected = false;
                    ConnectedStatus = Rg_Offline_WebSoc.State.ToString();
                    InsertLog("Combine Offline WebSoc Not Open. Error Occur: " + DateTime.Now + System.Environment.NewLine);
                }
                InsertLog(DateTime.Now + " Error in ComBinationOfflineWebSocket Error Socket: " + e.Exception.Message + vbCrLf);
                InsertLog("---------------------------------------------------------------------------------------------------------------------");
            }
            catch (Exception ex)
            {
                InsertLog(DateTime.Now + " Error in ComBinationOfflineWebSocket Error: " + ex.Message + vbCrLf);
                InsertLog("---------------------------------------------------------------------------------------------------------------------");
            }
        }


        /// <summary>
        /// Monitor loop run on thr_RgOffline while Rg_Offline is true. Each pass reads the socket
        /// state; it sleeps one second while Open and three seconds while Connecting, Closing or
        /// Closed. A Closed socket is reopened, and an Open one gets the ping and pong check. It
        /// ends when Stop or start clears the flag or aborts the thread, or after logging any other
        /// exception. After that, a new monitor starts only once the flags are reset and a connect
        /// is accepted again.
        /// </summary>
        public static void RgOffline_CheckState()
        {
            try
            {
                while (Rg_Offline)
                {
                    // While the socket is connecting, only the status fields are updated, and it
                    // gets three seconds before the next check.
                    if (Rg_Offline_WebSoc.State == WebSocketState.Connecting)
                    {
                        InsertLog("Websocket Closed. Error Occur " + DateTime.Now + System.Environment.NewLine);
                        IsConnected = false;
                        ConnectedStatus = Rg_Offline_WebSoc.State.ToString();
                        Thread.Sleep(3000);
                    }
                    else if (Rg_Offline_WebSoc.State == WebSocketState.Open)
                    {
                        InsertLog("Websocket Open. No Error " + DateTime.Now + System.Environment.NewLine);
                        IsConnected = true;
                        ConnectedStatus = Rg_Offline_WebSoc.State.ToString();
                        // Failures to send or reopen are swallowed, so the loop keeps running and
                        // the state branches deal with the socket on the next pass.
                        try
                        {
                            // Trace with PingInterval 20 and no pong replies. The first ping goes
                            // out on the first pass more than 20 seconds after PingTime, about 21
                            // seconds in; the pong age is then 21, below 40. The next ping goes
                            // out near 42 seconds, when the pong age exceeds 40. The socket is
                            // then closed, given three seconds, reopened, and both times are
                            // reset. A pong after either ping moves PongTime forward and prevents
                            // the restart.
                            TimeSpan ts = DateTime.Now - PingTime;
                            if (ts.TotalSeconds > PingInterval)
                            {
                                Rg_Offline_WebSoc.Send(Newtonsoft.Json.JsonConvert.SerializeObject(new IncomingSocketMsgModel() { Action = "ping", Key = key, MerchantName = merchantname, Msg = "", PosName = posname }));
                                InsertLog("Ping: " + DateTime.Now + System.Environment.NewLine);
                                PingTime = DateTime.Now;

                                // The pong age is checked only right after a ping is sent, so a
                                // silent server is detected at ping times, not on every pass.
                                ts = DateTime.Now - PongTime;
                                if (ts.TotalSeconds > (PingInterval + PingInterval))
                                {
                                    IsConnected = false;
                                    IsOpen = false;
                                    InsertLog("Stop Websoc: " + DateTime.Now + System.Environment.NewLine);
                                    Rg_Offline_WebSoc.Close();
                                    Thread.Sleep(3000);
                                    // Reopening fires Opened again, which sends a new connect. The
                                    // flags stay set, so the reply does not start another monitor.
                                    Rg_Offline_WebSoc.Open();
                                    PingTime = DateTime.Now;
                                    PongTime = DateTime.Now;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        Thread.Sleep(1000);
                    }
                    else if (Rg_Offline_WebSoc.State == WebSocketState.Closing)
                    {
                        InsertLog("Websocket Connecting. Error Occur " + DateTime.Now + System.Environment.NewLine);
                        IsConnected = false;
                        ConnectedStatus = Rg_Offline_WebSoc.State.ToString();
                        Thread.Sleep(3000);
                    }
                    else if (Rg_Offline_WebSoc.State == WebSocketState.Closed)
                    {
                        InsertLog("Websocket Closing. Error Occur " + DateTime.Now + System.Environment.NewLine);
                        IsConnected = false;
                        ConnectedStatus = Rg_Offline_WebSoc.State.ToString();
                        // Open is called only when the state is not Connecting. After the Closed
                        // test above, this holds unless the state changed between the two reads.
                        if (Rg_Offline_WebSoc.State != WebSocketState.Connecting
                              )
                        {
                            Rg_Offline_WebSoc.Open();
                        }
                        Thread.Sleep(3000);
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                // An abort from Stop, start or a new connect ends up here. The runtime rethrows
                // ThreadAbortException at the end of the catch, so the thread ends after logging.
                InsertLog(DateTime.Now + " Thread Abort. RgOffline_CheckState " + ex.Message + System.Environment.NewLine);
                InsertLog("---------------------------------------------------------------------------------------------------------------------");
            }
            catch (Exception ex)
            {
                InsertLog(DateTime.Now + " Error RgOffline_CheckState " + ex.Message + System.Environment.NewLine);
                InsertLog("---------------------------------------------------------------------------------------------------------------------");
            }
        }


        /// <summary>
        /// Guards RgOffline_Log, which is written from the socket event threads and the monitor
        /// thread.
        /// </summary>
        private static readonly object LogLock = new object();

        /// <summary>
        /// Prepends log to RgOffline_Log, so the newest entry comes first. Before inserting, text
        /// beyond 8000 characters is cut from the end, which drops the oldest entries. For example,
        /// 8100 stored characters and a 50-character entry give a cut to 8000 and then 8050. The
        /// size stays near 8000 plus the latest entry, and an old entry may be cut partway through.
        /// </summary>
        public static void InsertLog(string log)
        {
            lock (LogLock)
            {
                if (RgOffline_Log.Length > 8000)
                {
                    RgOffline_Log = RgOffline_Log.Substring(0, 8000);
                }

                RgOffline_Log = RgOffline_Log.Insert(0, log);
            }
        }
    }
}
