/*
 * Loads display, message, MQTT, OCR, crop and send-mode settings from text files in the
 * application's startup folder into fields of MainModule, and adds string, encryption and file
 * helpers. Each Read method builds a path from Application.StartupPath, reads one file and stores
 * the parsed value in a shared field. On a missing or unreadable file some methods write a fixed
 * default and others leave the field as it was, so a field's value after a call depends on that
 * method's own fallback. Every exception is caught inside the method, and only readIPFromFile
 * records the message, in reqlog. Sencrypt and Sdecrypt need encryptor, decryptor and enc to be
 * set up before they are called.
 */
using DirectShowLib;
using System;
using System.Data.SQLite;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace QrDisplayPaymentGateway
{
    public partial class MainModule
    {
        /// <summary>
        /// Sets onPending to the full text of findAndSelectPendingInSS.txt, or to "NO" when the
        /// file is missing or cannot be read, so the field always holds a value after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadonPending()
        {
            string path = Application.StartupPath + "\\findAndSelectPendingInSS.txt";
            try
            {
                if (File.Exists(path))
                {
                    // ReadAllText keeps any trailing newline, so a file holding YES plus a line
                    // break stores "YES\r\n", not "YES"; any comparison against this field must
                    // allow for that.
                    string text = File.ReadAllText(path);
                    onPending = text;
                }
                else
                {
                    onPending = "NO";
                }
            }
            catch
            {
                onPending = "NO";
            }
        }


        /// <summary>
        /// Works the same way as ReadonPending, but for findAndSelectVpaInSS.txt. A missing file
        /// and a read error both give "NO".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadFindAndSelectVpaInSS()
        {
            string path = Application.StartupPath + "\\findAndSelectVpaInSS.txt";
            try
            {
                if (File.Exists(path))
                {
                    string text = File.ReadAllText(path);
                    findAndSelectVpaInSS = text;
                }
                else
                {
                    findAndSelectVpaInSS = "NO";
                }
            }
            catch
            {
                findAndSelectVpaInSS = "NO";
            }
        }
        /// <summary>
        /// Checks one file but writes another: when offlineocrstatus.txt is absent it creates or
        /// overwrites ocrstatus.txt with "NO". When the first file exists, nothing is written or
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadOfflineocr()
        {
            try
            {
                if (!File.Exists(Application.StartupPath + "\\offlineocrstatus.txt"))
                {
                    // WriteAllText replaces any existing contents of ocrstatus.txt, so an earlier
                    // setting there is lost each time this branch runs.
                    File.WriteAllText(Application.StartupPath + "\\ocrstatus.txt", "NO");
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same pattern as ReadOfflineocr: if offlineqrcodemode.txt is absent, qrcodemode.txt is
        /// created or overwritten with "NO". Errors are swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readofflineqrcode()
        {
            try
            {
                if (!File.Exists(Application.StartupPath + "\\offlineqrcodemode.txt"))
                {
                    File.WriteAllText(Application.StartupPath + "\\qrcodemode.txt", "NO");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Parses sleeptime.txt as an Int32. Convert.ToInt32 accepts surrounding white space, so
        /// "2500\r\n" gives 2500. A missing file, non-numeric text or an out-of-range value falls
        /// back to 3000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSleepTime()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\sleeptime.txt");
                sleepTime = Convert.ToInt32(s);
            }
            catch
            {
                sleepTime = 3000;
            }
        }

        /// <summary>
        /// Parses autosetwelcometime.txt as an integer. Any failure, including an empty file, gives
        /// -1, so callers can treat -1 as "not configured".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readautosetwelcometime()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\autosetwelcometime.txt");
                autosetwelcometime = Convert.ToInt32(s);
            }
            catch
            {
                autosetwelcometime = -1;
            }
        }

        /// <summary>
        /// Same as Readautosetwelcometime but for autosetwelcometime1.txt and its own field. Each
        /// field falls back to -1 independently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readautosetwelcometime1()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\autosetwelcometime1.txt");
                autosetwelcometime1 = Convert.ToInt32(s);
            }
            catch
            {
                autosetwelcometime1 = -1;
            }
        }

        /// <summary>
        /// Reads two integers from advertisementtime.txt: line one goes to advertisementTime and
        /// line two to advertisementTime1. Each line has its own try, so a file with only "15"
        /// gives advertisementTime = 15 and advertisementTime1 = -1. A missing file sets both to
        /// -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadadvertisementTime()
        {
            try
            {
                var vs = File.ReadAllLines(Application.StartupPath + "\\advertisementtime.txt");
                try
                {
                    advertisementTime = Convert.ToInt32(vs[0]);
                }
                catch
                {
                    advertisementTime = -1;
                }
                try
                {
                    // If the file has fewer than two lines, vs[1] throws IndexOutOfRangeException,
                    // which this inner catch turns into -1.
                    advertisementTime1 = Convert.ToInt32(vs[1]);
                }
                catch
                {
                    advertisementTime1 = -1;
                }
            }
            catch
            {
                advertisementTime1 = -1;
                advertisementTime = -1;
            }
        }

        /// <summary>
        /// Stores the raw text of amountstring.txt, or an empty string on any failure. The text is
        /// not trimmed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAmountstring()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\amountstring.txt");
                amountstring = s;
            }
            catch
            {
                amountstring = "";
            }
        }

        /// <summary>
        /// Stores the raw text of amountstringseperator.txt, or "" on failure, including any
        /// trailing newline the file holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAmountstringseperator()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\amountstringseperator.txt");
                amountstringseperator = s;
            }
            catch
            {
                amountstringseperator = "";
            }
        }

        /// <summary>
        /// Same pattern for amountcashstring.txt. A missing file gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAmountCashstring()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\amountcashstring.txt");
                amountcashstring = s;
            }
            catch
            {
                amountcashstring = "";
            }
        }

        /// <summary>
        /// Same pattern for amountcashstringseperator.txt. A missing file gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAmountCashstringseperator()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\amountcashstringseperator.txt");
                amountcashstringseperator = s;
            }
            catch
            {
                amountcashstringseperator = "";
            }
        }

        /// <summary>
        /// Same pattern for welcomestringseperator.txt. A missing file gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadWelcomestringseperator()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\welcomestringseperator.txt");
                welcomestringseperator = s;
            }
            catch
            {
                welcomestringseperator = "";
            }
        }

        /// <summary>
        /// Same pattern for welcomestring.txt. A missing file gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadWelcomestring()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\welcomestring.txt");
                welcomestring = s;
            }
            catch
            {
                welcomestring = "";
            }
        }

        /// <summary>
        /// Same pattern for successstringseperator.txt. A missing file gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSuccessstringseperator()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\successstringseperator.txt");
                successstringseperator = s;
            }
            catch
            {
                successstringseperator = "";
            }
        }

        /// <summary>
        /// Same pattern for successstring.txt. A missing file gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSuccessstring()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\successstring.txt");
                successstring = s;
            }
            catch
            {
                successstring = "";
            }
        }

        /// <summary>
        /// Reads DisplayType.txt into displayType. If the file is missing or unreadable,
        /// displayType keeps its previous value rather than getting a default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadDisplayType()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\DisplayType.txt");
                displayType = s;
                // An empty or whitespace-only file would otherwise leave displayType blank, so it
                // is replaced with "1". A file holding "2\r\n" passes this check and is stored as
                // is.
                if (string.IsNullOrWhiteSpace(displayType))
                {
                    displayType = "1";
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads topic.txt into mqtttopic. On failure the field keeps whatever it held before the
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmqtttopic()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\topic.txt");
                mqtttopic = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads pass.txt into mqttpassword as plain text, untrimmed. On failure the field is left
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmqttpassword()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\pass.txt");
                mqttpassword = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads user.txt into mqttusername. On failure the field is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmqttusername()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\user.txt");
                mqttusername = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads port.txt into mqttport and keeps it as a string. No numeric check is made here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmqttport()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\port.txt");
                mqttport = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads domain.txt into mqttdomain. On failure the field is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readmqttdomain()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\domain.txt");
                mqttdomain = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads WelcomeText.txt into welcomeText. A missing file leaves the earlier value in
        /// place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadWelcomeText()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\WelcomeText.txt");
                welcomeText = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads CompanyName.txt into companyName. A missing file leaves the earlier value in
        /// place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadCompanyName()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\CompanyName.txt");
                companyName = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads ShopName.txt into shopName. A missing file leaves the earlier value in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadShopName()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\ShopName.txt");
                shopName = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads AndroidApi.txt into androidApi. A missing file leaves the earlier value in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadAndroidApi()
        {
            try
            {
                string s = File.ReadAllText(Application.StartupPath + "\\AndroidApi.txt");
                androidApi = s;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Takes only the first line of qrreadapi.txt. ReadAllLines drops the line break, unlike
        /// the ReadAllText readers, so the stored value has no trailing newline.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Readqrreadapi()
        {
            try
            {
                var vs = File.ReadAllLines(Application.StartupPath + "\\qrreadapi.txt");
                // An empty file gives a zero-length array; skipping it leaves qrreadapi unchanged
                // instead of storing an empty value.
                if (vs.Length != 0)
                {
                    try
                    {
                        qrreadapi = vs[0].ToString();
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
        /// Same first-line pattern as Readqrreadapi, for ocrurl.txt. An empty or missing file
        /// leaves ocrUrl unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadOcrUrl()
        {
            try
            {
                var vs = File.ReadAllLines(Application.StartupPath + "\\ocrurl.txt");
                if (vs.Length != 0)
                {
                    try
                    {
                        ocrUrl = vs[0].ToString();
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
        /// Loads up to eight integers from cropfull.txt, one per line, into x11, x21 and so on
        /// through x81, in line order. Each line is parsed on its own, so a bad or missing line
        /// sets only its field to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadCrop1()
        {
            try
            {
                var x = File.ReadAllLines(Application.StartupPath + "\\cropfull.txt");
                // An empty file skips every assignment, so all eight fields keep their earlier
                // values. A file with three lines, by contrast, sets fields four to eight to 0.
                if (x.Length != 0)
                {
                    try
                    {
                        x11 = Convert.ToInt32(x[0].ToString());
                    }
                    catch
                    {
                        x11 = 0;
                    }
                    try
                    {
                        x21 = Convert.ToInt32(x[1].ToString());
                    }
                    catch
                    {
                        x21 = 0;
                    }
                    try
                    {
                        x31 = Convert.ToInt32(x[2].ToString());
                    }
                    catch
                    {
                        x31 = 0;
                    }
                    try
                    {
                        x41 = Convert.ToInt32(x[3].ToString());
                    }
                    catch
                    {
                        x41 = 0;
                    }
                    try
                    {
                        x51 = Convert.ToInt32(x[4].ToString());
                    }
                    catch
                    {
                        x51 = 0;
                    }
                    try
                    {
                        x61 = Convert.ToInt32(x[5].ToString());
                    }
                    catch
                    {
                        x61 = 0;
                    }
                    try
                    {
                        x71 = Convert.ToInt32(x[6].ToString());
                    }
                    catch
                    {
                        x71 = 0;
                    }
                    try
                    {
                        x81 = Convert.ToInt32(x[7].ToString());
                    }
                    catch
                    {
                        x81 = 0;
                    }
                }
            }
            catch
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadCrop()
        {
            try
            {
                var x = File.ReadAllLines(Application.StartupPath + "\\cropvpa.txt");
                // With a zero-length array, x1 through x8 are not touched.
                if (x.Length != 0)
                {
                    try
                    {
                        x1 = Convert.ToInt32(x[0].ToString());
                    }
                    catch
                    {
                        x1 = 0;
                    }
                    try
                    {
                        x2 = Convert.ToInt32(x[1].ToString());
                    }
                    catch
                    {
                        x2 = 0;
                    }
                    try
                    {
                        x3 = Convert.ToInt32(x[2].ToString());
                    }
                    catch
                    {
                        x3 = 0;
                    }
                    try
                    {
                        x4 = Convert.ToInt32(x[3].ToString());
                    }
                    catch
                    {
                        x4 = 0;
                    }
                    try
                    {
                        x5 = Convert.ToInt32(x[4].ToString());
                    }
                    catch
                    {
                        x5 = 0;
                    }
                    try
                    {
                        x6 = Convert.ToInt32(x[5].ToString());
                    }
                    catch
                    {
                        x6 = 0;
                    }
                    try
                    {
                        x7 = Convert.ToInt32(x[6].ToString());
                    }
                    catch
                    {
                        x7 = 0;
                    }
                    try
                    {
                        x8 = Convert.ToInt32(x[7].ToString());
                    }
                    catch
                    {
                        x8 = 0;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores the first line of ocrgrammar.txt in ocrGrammer. An empty or missing file leaves
        /// it unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadOcrGrammer()
        {
            try
            {
                var vs = File.ReadAllLines(Application.StartupPath + "\\ocrgrammar.txt");
                if (vs.Length != 0)
                {
                    try
                    {
                        ocrGrammer = vs[0].ToString();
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
        /// Reads three boolean flags from sendtype.txt, in order: sendDisplay, sendApi, sendCloud.
        /// Convert.ToBoolean accepts "True" or "False" in any case, with surrounding white space.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadSendType()
        {
            try
            {
                var x = File.ReadAllLines(Application.StartupPath + "\\sendtype.txt");
                if (x.Length != 0)
                {
                    // Unlike the crop readers, a bad or missing line sets no default here; that
                    // flag simply keeps its previous value.
                    try
                    {
                        sendDisplay = Convert.ToBoolean(x[0].ToString());
                    }
                    catch
                    {
                    }
                    try
                    {
                        sendApi = Convert.ToBoolean(x[1].ToString());
                    }
                    catch
                    {
                    }
                    try
                    {
                        sendCloud = Convert.ToBoolean(x[2].ToString());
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
        /// Loads three grammar texts from their own files. Each file has its own try, so a missing
        /// failgrammar.txt does not stop pendinggrammar.txt from loading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadGrammar()
        {
            try
            {
                var vs = File.ReadAllText(Application.StartupPath + "\\successgrammar.txt");
                SuccessGrammar = vs;
            }
            catch
            {
            }
            try
            {
                var vs = File.ReadAllText(Application.StartupPath + "\\failgrammar.txt");
                FailGrammar = vs;
            }
            catch
            {
            }
            try
            {
                // The text of pendinggrammar.txt is stored in UsedGrammar.
                var vs = File.ReadAllText(Application.StartupPath + "\\pendinggrammar.txt");
                UsedGrammar = vs;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Encrypts text with the shared encryptor and returns the ciphertext as Base64. Null or
        /// empty input, or any exception, returns "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Sencrypt(string str)
        {
            string result = "";
            var input = str;
            try
            {
                if (!string.IsNullOrEmpty(input))
                {
                    MemoryStream memoryStream = new MemoryStream();
                    CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                    // The text is turned into bytes with the shared enc encoding, which must match
                    // the one Sdecrypt uses so the round trip gives back the same text.
                    byte[] bytes = enc.GetBytes(input);
                    cryptoStream.Write(bytes, 0, bytes.Length);
                    // FlushFinalBlock writes the last block, with any padding, into memoryStream.
                    // Reading the array before this call would miss that final block.
                    cryptoStream.FlushFinalBlock();
                    result = Convert.ToBase64String(memoryStream.ToArray());
                    memoryStream.Close();
                    cryptoStream.Close();
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Reverses Sencrypt: it decodes the Base64 text, decrypts it with the shared decryptor and
        /// turns the bytes back into text with enc. Invalid Base64, a null argument or a decryption
        /// error all return "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Sdecrypt(string str)
        {
            string result = "";
            try
            {
                byte[] array = Convert.FromBase64String(str);
                MemoryStream memoryStream = new MemoryStream(array);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // The buffer is one byte larger than the ciphertext. The result uses only the
                // count that this single Read call returns.
                byte[] array2 = new byte[array.Length + 1];
                int count = cryptoStream.Read(array2, 0, array2.Length);
                memoryStream.Close();
                cryptoStream.Close();
                result = enc.GetString(array2, 0, count);
            }
            catch (Exception)
            {
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Connect()
        {
        }

        /// <summary>
        /// Replaces every occurrence of the character computed by the first expression with the
        /// decimal text of the second expression. Add91 prepends that same character, so passing
        /// its output here swaps the prefix for those digits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Rep(string s)
        {
            return s.Replace(((char)(22 * 91 / 66)).ToString(), (66 * 74 % 118).ToString());
        }

        /// <summary>
        /// Reloads ipList from IP_FILE, one entry per line, in file order. The list is cleared only
        /// when the file exists, so a missing file keeps the old entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void readIPFromFile()
        {
            try
            {
                if (new FileInfo(IP_FILE).Exists)
                {
                    ipList.Clear();
                    StreamReader myFile = null;
                    myFile = new StreamReader(IP_FILE);
                    // Peek returns -1 at end of stream, so the loop adds each line once, including
                    // blank lines.
                    while (myFile.Peek() != -1)
                    {
                        ipList.Add(myFile.ReadLine());
                    }
                    myFile.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception message goes at the front of reqlog, so the newest error is read
                // first.
                reqlog = reqlog.Insert(0, ex.Message);
            }
        }

        /// <summary>
        /// Keeps the last ten characters of mobno and puts the same computed character that Rep
        /// replaces in front of them. For example, "12345678901234" becomes that character followed
        /// by "5678901234", while shorter input is kept whole. A null argument throws
        /// NullReferenceException at the Length check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Add91(string mobno)
        {
            string mobStr = null;
            string retStr = null;
            mobStr = mobno;
            if (mobStr.Length > 10)
            {
                retStr = mobStr.Substring(mobStr.Length - 10);
            }
            else
            {
                retStr = mobStr;
            }
            retStr = ((char)(22 * 91 / 66)).ToString() + retStr;
            return retStr;
        }

        /// <summary>
        /// Returns FileInfo.Exists for the path. It is false for a directory or a missing file, and
        /// the FileInfo constructor throws on a null or empty path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool fileexist(string f)
        {
            if (new FileInfo(f).Exists)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Appends str plus a line break to filename, but only if the file already exists. It never
        /// creates the file, and write errors are swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToFile(string str, string filename)
        {
            try
            {
                if (File.Exists(filename))
                {
                    StreamWriter myFile = new StreamWriter(filename, true);
                    myFile.WriteLine(str);
                    myFile.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the first line of filename, typed as object. A missing file or a read error
        /// gives "", while an existing empty file gives null, because ReadLine returns null at end
        /// of stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object ReadFromFile(string filename)
        {
            string s = "";
            try
            {
                if (new FileInfo(filename).Exists)
                {
                    StreamReader myFile = new StreamReader(filename);
                    s = myFile.ReadLine();
                    myFile.Close();
                }
            }
            catch (Exception)
            {
                s = "";
            }
            return s;
        }
    }
}
