/*
 * Loads the form's settings from text files in a storage folder under the application's start-up
 * directory, one public method per file, each storing what it reads into fields of the MainModule
 * form. The single-value numeric readers parse with Convert.ToInt32 and fall back to a fixed
 * default on any failure. The multi-line readers copy lines by position, each in its own try, so a
 * short file fills the leading fields and leaves the rest untouched. Several readers create a
 * missing file with default or blank content, while the whole-text readers substitute "{}" in
 * memory only. Each method touches its own file and fields, so no call order is needed, but a
 * reader that creates a template only picks up those values on a later call.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace QrDisplayPaymentGateway
{
    public partial class MainModule : Form
    {
        /// <summary>
        /// Sets g from the integer in gcolor.txt. Convert.ToInt32 accepts surrounding whitespace,
        /// so a file holding "128" followed by a newline gives 128. Text such as "abc", or a value
        /// past Int32 range, throws and the catch sets 0. A missing file yields 0 and is created
        /// holding "0", so the next call reads that same value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readcolorg()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + "\\storage\\gcolor.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + "\\storage\\gcolor.txt");

                    g = Convert.ToInt32(temp);
                }
                else
                {
                    g = 0;
                    // If the storage folder itself does not exist, this write throws; g is already
                    // 0, so the catch gives the same result.
                    System.IO.File.WriteAllText(Application.StartupPath + "\\storage\\gcolor.txt", "0");
                }

            }
            catch
            {
                g = 0;
            }

        }
        /// <summary>
        /// Same pattern as Readcolorg, for b and bcolor.txt: the parsed integer on success,
        /// otherwise 0 when the file is missing (which also creates it holding "0") or when parsing
        /// or I/O fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readcolorb()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + "\\storage\\bcolor.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + "\\storage\\bcolor.txt");

                    b = Convert.ToInt32(temp);
                }
                else
                {
                    b = 0;
                    System.IO.File.WriteAllText(Application.StartupPath + "\\storage\\bcolor.txt", "0");
                }

            }
            catch
            {
                b = 0;
            }

        }
        /// <summary>
        /// Takes only the first line of wifijpgapi1.txt and makes sure it ends in a slash, so "abc"
        /// becomes "abc/" and "abc/" stays as is. There is no existence check. A missing or empty
        /// file throws in ReadAllLines or at index 0, the empty catch swallows it, and wifijpgApi1
        /// keeps whatever value it had before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadwifijpgApi1()
        {
            try
            {
                string[] apiReader = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\wifijpgapi1.txt");
                // ReadAllLines strips line endings, so the first line needs no trimming, but any
                // leading or trailing spaces on it are kept.
                wifijpgApi1 = apiReader[0];
                // A value already ending in "/" is left unchanged; an empty first line becomes "/"
                // alone.
                if (wifijpgApi1.ToString().EndsWith("/"))
                {
                    //do nothing
                }
                else
                {
                    wifijpgApi1 = wifijpgApi1.ToString() + "/";
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Chooses the audio driver name from the first line of audio.txt. When the file is
        /// missing, "xaudio2" is both stored in audioDriver and written as the file's single line.
        /// An existing empty file leaves audioDriver unchanged, because the Length check skips the
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadaudioDriver()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\audio.txt"))
                {
                    audioDriver = "xaudio2";
                    string[] rewrite = { audioDriver };
                    System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\audio.txt", rewrite);
                }
                else
                {
                    string[] audioReader = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\audio.txt");

                    if (audioReader.Length > 0)
                    {
                        try
                        {
                            audioDriver = audioReader[0].ToString();
                        }
                        catch
                        {

                        }

                    }
                }
            }
            catch
            {
                // Any I/O failure, including a failed write when the file is being created, falls
                // back to "xaudio2".
                audioDriver = "xaudio2";
            }

        }

        /// <summary>
        /// Copies the first four lines of amazon.txt into amazon_Mid, amazon_Access, amazon_Secret
        /// and amazon_StoreId, in that order. Each index sits in its own try. A two-line file
        /// therefore sets the first two fields, and the IndexOutOfRangeException at index 2 and
        /// again at index 3 is swallowed separately, leaving the last two fields as they were. The
        /// fifth line is not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAmazon()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\amazon.txt"))
                {
                    // A missing file is replaced by a five-line template of four blank lines and
                    // "0". No field is assigned on this path, so values arrive only on a later
                    // call.
                    string[] rewrite = { "", "", "","", "0" };
                    System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\amazon.txt", rewrite);
                }
                else
                {
                    string[] amazon = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\amazon.txt");

                    // An empty file gives a zero-length array, which skips all assignments.
                    if (amazon.Length > 0)
                    {
                        try
                        {
                            amazon_Mid = amazon[0].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            amazon_Access = amazon[1].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            amazon_Secret = amazon[2].ToString();
                        }
                        catch
                        {

                        }                        
                        try
                        {
                            amazon_StoreId = amazon[3].ToString();
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Uses the same positional pattern as ReadAmazon, over sabpaisa.txt: index 0 goes to
        /// sabPaisaQrUrl and index 1 to sabPaisaStatusUrl, each guarded on its own. The template
        /// written for a missing file has three lines, two blank followed by "0"; the third line is
        /// not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSabPaisaUrl()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\sabpaisa.txt"))
                {
                    string[] rewrite = { "", "", "0" };
                    System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\sabpaisa.txt", rewrite);
                }
                else
                {
                    string[] sabPaisaReader = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\sabpaisa.txt");

                    if (sabPaisaReader.Length > 0)
                    {
                        try
                        {
                            sabPaisaQrUrl = sabPaisaReader[0].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            sabPaisaStatusUrl = sabPaisaReader[1].ToString();
                        }
                        catch
                        {

                        }                      
                    }
                }
            }
            catch
            {

            }

        }
        /// <summary>
        /// Reads kioskdata.txt by index into kioskApiKey (0), kioskApiUsername (1) and kioskPosName
        /// (2), with a separate try per index so a short file fills only the leading fields. A
        /// missing file is created as three blank lines followed by "0", and the fields stay
        /// untouched until a later call reads it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadKiosk()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\kioskdata.txt"))
                {
                    string[] rewrite = { "", "", "", "0" };
                    System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\kioskdata.txt", rewrite);
                }
                else
                {
                    string[] kioskReader = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\kioskdata.txt");

                    if (kioskReader.Length > 0)
                    {
                        try
                        {
                            kioskApiKey = kioskReader[0].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            kioskApiUsername = kioskReader[1].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            kioskPosName = kioskReader[2].ToString();
                        }
                        catch
                        {

                        }                       
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads razorpay.txt by index: 0 to razorpayKey, 1 to razorpaySecret, 2 to razorpayName, 3
        /// to razorpayCustomerId, and 4, parsed as an integer, to razorpayQrExpireTime_Minute.
        /// Index 5 is not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadRazorpay()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\razorpay.txt"))
                {
                    // The six-line template puts "3600" at index 4, so once the file is created
                    // the next call parses the same 3600 that the fallback below uses.
                    string[] rewrite = { "", "", "", "" , "3600","0" };
                    System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\razorpay.txt", rewrite);
                }
                else
                {
                    string[] razorpayReader = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\razorpay.txt");

                    if (razorpayReader.Length > 0)
                    {
                        try
                        {
                            razorpayKey = razorpayReader[0].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            razorpaySecret = razorpayReader[1].ToString();
                        }
                        catch
                        {

                        }                       
                        try
                        {
                            razorpayName = razorpayReader[2].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            razorpayCustomerId = razorpayReader[3].ToString();
                        }
                        catch
                        {

                        }
                        // Unlike the string fields, this one is reset rather than left alone on
                        // failure. A file with only four lines throws at index 4, a non-numeric
                        // value throws in Convert.ToInt32, and both give 3600.
                        try
                        {
                            razorpayQrExpireTime_Minute = Convert.ToInt32(razorpayReader[4].ToString());
                        }
                        catch
                        {
                            razorpayQrExpireTime_Minute = 3600;
                        }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads chunkSize as an integer from chunkSize.txt. It defaults to 2000 when the file is
        /// missing (and creates the file holding "2000") or when reading or parsing fails. A value
        /// such as "0" or "-5" parses and is stored as is, since no range is enforced here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadchunkSize()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + "\\storage\\chunkSize.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + "\\storage\\chunkSize.txt");

                    chunkSize = Convert.ToInt32(temp);
                }
                else
                {
                    chunkSize = 2000;
                    System.IO.File.WriteAllText(Application.StartupPath + "\\storage\\chunkSize.txt", "2000");
                }

            }
            catch
            {
                chunkSize = 2000;
            }

        }

        /// <summary>
        /// Same integer pattern for delayinmillisecond, with a default of 10: a missing file is
        /// created holding "10", and unparsable or out-of-range text also yields 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readdelayinmillisecond()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + "\\storage\\delayinmillisecond.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + "\\storage\\delayinmillisecond.txt");

                    delayinmillisecond = Convert.ToInt32(temp);
                }
                else
                {
                    delayinmillisecond = 10;
                    System.IO.File.WriteAllText(Application.StartupPath + "\\storage\\delayinmillisecond.txt", "10");
                }

            }
            catch
            {
                delayinmillisecond = 10;
            }

        }

        /// <summary>
        /// Reads the whole of wifijpgapi.txt, trims whitespace at both ends including a trailing
        /// newline, then appends "/" if absent, so "abc\r\n" becomes "abc/". Unlike
        /// ReadwifijpgApi1, the full text is used, so any inner line breaks survive. A missing file
        /// throws in ReadAllText, the empty catch swallows it, and wifijpgApi keeps its earlier
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadwifijpgApi()
        {
            try
            {
                string temp = System.IO.File.ReadAllText(Application.StartupPath + "\\storage\\wifijpgapi.txt");
                wifijpgApi = temp.Trim();
                if (wifijpgApi.ToString().EndsWith("/"))
                {
                    //do nothing
                }
                else
                {
                    wifijpgApi = wifijpgApi.ToString() + "/";
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Loads the whole of statuslog.txt verbatim into statuslog, without trimming, so a
        /// trailing newline is kept. A missing file or a read error sets "{}" in memory only;
        /// nothing is written to disk, so the file stays absent. The @ path is the same string as
        /// the escaped form used by the other readers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readonstatuslog()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\statuslog.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\statuslog.txt");
                    statuslog = temp;
                }
                else
                {
                    statuslog = "{}";
                }

            }
            catch
            {
                statuslog = "{}";
            }

        }
        /// <summary>
        /// Same verbatim-read pattern for amazonlog.txt into amazonlog: "{}" on a missing file or a
        /// failure, and no file is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readonamazonlog()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\amazonlog.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\amazonlog.txt");
                    amazonlog = temp;
                }
                else
                {
                    amazonlog = "{}";
                }

            }
            catch
            {
                amazonlog = "{}";
            }

        }
        /// <summary>
        /// Same verbatim-read pattern for webhooklog.txt into webhooklog, with "{}" in memory when
        /// the file is absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readonwebhooklog()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\webhooklog.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\webhooklog.txt");
                    webhooklog = temp;
                }
                else
                {
                    webhooklog = "{}";
                }

            }
            catch
            {
                webhooklog = "{}";
            }

        }
        /// <summary>
        /// Same verbatim-read pattern for qrlog.txt into qrlog, with "{}" in memory when the file
        /// is absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readonqrlog()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\qrlog.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\qrlog.txt");
                    qrlog = temp;
                }
                else
                {
                    qrlog = "{}";
                }

            }
            catch
            {
                qrlog = "{}";
            }

        }

        /// <summary>
        /// Stores the raw text of onsuccess1.txt in onSuccess1, or "{}" when the file is missing or
        /// reading fails; the file is never created here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonSuccess1()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\onsuccess1.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\onsuccess1.txt");
                    onSuccess1 = temp;
                }
                else
                {
                    onSuccess1 = "{}";
                }

            }
            catch
            {
                onSuccess1 = "{}";
            }

        }


        /// <summary>
        /// Reads amazonbg.txt verbatim into useamazonbackground. No parsing happens here, so any
        /// content is stored as text, and an existing empty file gives "". "{}" stands in when the
        /// file is absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readuseamazonbackground()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\amazonbg.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\amazonbg.txt");
                    useamazonbackground = temp;
                }
                else
                {
                    useamazonbackground = "{}";
                }

            }
            catch
            {
                useamazonbackground = "{}";
            }

        }

        /// <summary>
        /// Stores the raw text of onwelcome1.txt in onWelcome1, falling back to "{}" in memory when
        /// it is absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonWelcome1()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\onwelcome1.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\onwelcome1.txt");
                    onWelcome1 = temp;
                }
                else
                {
                    onWelcome1 = "{}";
                }

            }
            catch
            {
                onWelcome1 = "{}";
            }

        }

        /// <summary>
        /// Stores the raw text of onfail1.txt in onFail1, falling back to "{}" in memory when it is
        /// absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonFail1()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\onfail1.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\onfail1.txt");
                    onFail1 = temp;
                }
                else
                {
                    onFail1 = "{}";
                }

            }
            catch
            {
                onFail1 = "{}";
            }

        }

        /// <summary>
        /// Stores the raw text of onpending1.txt in onPending1, falling back to "{}" in memory when
        /// it is absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonPending1()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\onpending1.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\onpending1.txt");
                    onPending1 = temp;
                }
                else
                {
                    onPending1 = "{}";
                }

            }
            catch
            {
                onPending1 = "{}";
            }

        }

        /// <summary>
        /// Stores the raw text of onsuccess.txt in onSuccess, falling back to "{}" in memory when
        /// it is absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonSuccess()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\onsuccess.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\onsuccess.txt");
                    onSuccess = temp;
                }
                else
                {
                    onSuccess = "{}";
                }

            }
            catch
            {
                onSuccess = "{}";
            }

        }

        /// <summary>
        /// Stores the raw text of onfail.txt in onFail, falling back to "{}" in memory when it is
        /// absent or unreadable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonFail()
        {
            try
            {
                if (System.IO.File.Exists(Application.StartupPath + @"\storage\onfail.txt"))
                {
                    String temp = System.IO.File.ReadAllText(Application.StartupPath + @"\storage\onfail.txt");
                    onFail = temp;
                }
                else
                {
                    onFail = "{}";
                }

            }
            catch
            {
                onFail = "{}";
            }

        }

        /// <summary>
        /// Reads paytm.txt by index into paytmmerchantKeyData (0), paytmclientId (1), paytmversion
        /// (2), paytmbusinessType (3), paytmmid (4), paytmposid (5) and paytmchanelid (6); index 7
        /// is not read here. Each assignment has its own try, so a five-line file fills indices 0
        /// to 4 and leaves paytmposid and paytmchanelid as they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readpaytm()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\paytm.txt"))
                {
                    // A missing file gets an eight-line template, seven blank lines then "0", and
                    // no field is set until a later call.
                    string[] rewrite = { "", "", "", "", "", "", "", "0" };
                    System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\paytm.txt", rewrite);
                }
                else
                {
                    string[] paytm = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\paytm.txt");

                    if (paytm.Length > 0)
                    {
                        try
                        {
                            paytmmerchantKeyData = paytm[0].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            paytmclientId = paytm[1].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            paytmversion = paytm[2].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            paytmbusinessType = paytm[3].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            paytmmid = paytm[4].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            paytmposid = paytm[5].ToString();
                        }
                        catch
                        {

                        }
                        try
                        {
                            paytmchanelid = paytm[6].ToString();
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {

            }

        }


        /// <summary>
        /// Stores only the first line of paysharp.txt in paysharp. A missing file is created with
        /// two lines, a blank one and "0", and an existing empty file leaves paysharp unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readpaysharp()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\paysharp.txt"))
                {
                    string[] rewrite = { "", "0" };
                    System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\paysharp.txt", rewrite);
                }
                else
                {
                    string[] paysharpReader = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\paysharp.txt");

                    if (paysharpReader.Length > 0)
                    {
                        try
                        {
                            paysharp = paysharpReader[0].ToString();
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Reads payg.txt by index into paygmid, paygmerchantkeyid, paygauthenticationkey and
        /// paygauthenticationtoken. There is no existence check and no template. A missing file
        /// throws in ReadAllLines, the outer catch leaves all four fields untouched, and the file
        /// is never created here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readpayg()
        {
            try
            {
                string[] paygReader = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\payg.txt");
                if (paygReader.Length > 0)
                {
                    try
                    {
                        paygmid = paygReader[0].ToString();
                    }
                    catch
                    {

                    }
                    try
                    {
                        paygmerchantkeyid = paygReader[1].ToString();
                    }
                    catch
                    {

                    }
                    try
                    {
                        paygauthenticationkey = paygReader[2].ToString();
                    }
                    catch
                    {

                    }
                    try
                    {
                        paygauthenticationtoken = paygReader[3].ToString();
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Holds the whole text of paymentgateway.txt, untrimmed, in paymentgateway. A missing file
        /// is created empty, and paymentgateway is not assigned on that path, so it keeps its prior
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readpaymentgateway()
        {
            try
            {
                if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\paymentgateway.txt"))
                {
                    System.IO.File.WriteAllText(Application.StartupPath + "\\storage\\paymentgateway.txt", "");
                }
                else
                {
                    paymentgateway = System.IO.File.ReadAllText(Application.StartupPath + "\\storage\\paymentgateway.txt");
                }

            }
            catch
            {

            }

        }

        /// <summary>
        /// Only makes sure menus.txt exists and reads nothing into fields. The default is six lines
        /// in two groups of three: a line of /unit labels, a line of bare numbers and a line of ₹
        /// amounts, with items split by " --- "; the two groups hold 1, 10, 50 and 2, 20, 100.
        /// There is no try here, so an I/O error, such as a missing storage folder, propagates to
        /// the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmenus()
        {
            if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\menus.txt"))
            {
                string[] rewrite = { "₹1/unit --- ₹10/unit --- ₹50/unit", "1 --- 10 --- 50", "₹1 --- ₹10 --- ₹50", "₹2/unit --- ₹20/unit --- ₹100/unit", "2 --- 20 --- 100", "₹2 --- ₹20 --- ₹100" };
                System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\menus.txt", rewrite);
            }
        }

        /// <summary>
        /// Fills adArray with one entry per line of advertisement.txt, and an existing empty file
        /// gives a zero-length array. A missing file is created empty and adArray is left as it
        /// was. There is no try here, so read or write errors reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAdvertisement()
        {
            if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\advertisement.txt"))
            {
                System.IO.File.WriteAllText(Application.StartupPath + "\\storage\\advertisement.txt", "");
            }
            else
            {
                adArray = System.IO.File.ReadAllLines(Application.StartupPath + "\\storage\\advertisement.txt");
            }

        }

        /// <summary>
        /// Works like Readmenus, but for qrmenu.txt with four items per line; the default groups
        /// use 5, 15, 100, 500 and 7, 25, 150, 1000. It only creates the file when it is absent,
        /// and it lets I/O errors propagate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readqrmenus()
        {
            if (!System.IO.File.Exists(Application.StartupPath + "\\storage\\qrmenu.txt"))
            {
                string[] rewrite = { "₹5/unit --- ₹15/unit --- ₹100/unit --- ₹500/unit", "5 --- 15 --- 100 --- 500", "₹5 --- ₹15 --- ₹100 --- ₹500", "₹7/unit --- ₹25/unit --- ₹150/unit --- ₹1000/unit", "7 --- 25 --- 150 --- 1000", "₹7 --- ₹25 --- ₹150 --- ₹1000" };
                System.IO.File.WriteAllLines(Application.StartupPath + "\\storage\\qrmenu.txt", rewrite);
            }
        }

        /// <summary>
        /// Stores the raw text of qrisreadamount.txt in qrreadisamount. There is no existence
        /// check, so a missing file throws in ReadAllText and the catch sets "{}"; the file is not
        /// created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadQrReadIsAmount()
        {
            try
            {
                string temp = System.IO.File.ReadAllText(Application.StartupPath + "\\storage\\qrisreadamount.txt");
                qrreadisamount = temp;
            }
            catch
            {
                qrreadisamount = "{}";
            }

        }


    }
}
