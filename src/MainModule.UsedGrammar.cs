/*
 * Matches a message against one or more regular expressions held in UsedGrammar and returns a
 * marker string. The grammar text is split on '|', shorthand tokens in each piece are expanded,
 * and the pieces are tried in order until one matches. A match gives "♫♫♫ S" followed by the named
 * groups Even, Odd, CReg, BReg and ASR, and a miss gives "♫♫♫ F" in the same layout.
 */
using System;
using System.Resources;
using System.Text.RegularExpressions;
using System.Data.SQLite;
using System.Security.Cryptography;
using System.Windows.Forms;
using SQLiteDataReader = System.Data.SQLite.SQLiteDataReader;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Client.Options;
using MQTTnet.Client.Subscribing;
using MQTTnet.Extensions.ManagedClient;
using MQTTnet.Protocol;
using System.Security.Cryptography.X509Certificates;
using System.Speech.AudioFormat;
using System.Net.Http;
using System.Web;
using System.Net.Http.Headers;
using System.Linq;
using paytm;
using Http_Listener;
using Razorpay.Api;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace QrDisplayPaymentGateway
{
    public partial class MainModule
    {
        /// <summary>
        /// Returns "" when UsedGrammar is empty, the first success string found, or else the string
        /// built for the last piece tried. grammarMsg must be non-null when UsedGrammar has text,
        /// and an invalid pattern makes the Regex constructor throw uncaught.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string checkRegexUsed(string grammarMsg)
        {
            string checkRegexUsed = "";
            string[] arrUserd = null;
            if (!string.IsNullOrEmpty(UsedGrammar))
            {
                if ((UsedGrammar ?? "").Contains("|"))
                {
                    // Since '|' separates patterns, a single pattern cannot use regex alternation:
                    // "a|b" is tried as "a", then "b".
                    arrUserd = UsedGrammar.Split('|');

                    for (int intFor = 0, loopTo = arrUserd.Length - 1; intFor <= loopTo; intFor++)
                    {

                        // A blank piece, such as one after a trailing '|', clears the result, so a
                        // grammar ending in '|' with no match returns "".
                        if (arrUserd[intFor].ToString().Trim() == "")
                        {
                            checkRegexUsed = "";
                            continue;
                        }

                        // Replace is case-sensitive, hence both cases of each token. K? becomes
                        // the bare class body A-Za-z0-9, so it acts as a class only inside
                        // brackets. D+ becomes \d and T? becomes \W, so "(?<ASR>D+{3})" becomes
                        // "(?<ASR>\d{3})".
                        string prc_REGEX = arrUserd[intFor].Replace("\r\n", " ").Replace("\r", " ").Trim().Replace("\n", " ").Replace("K?", "A-Za-z0-9").Replace("k?", "A-Za-z0-9").Replace("D+", "\\d").Replace("d+", "\\d").Replace("T?", @"\W").Replace("t?", @"\W");

                        // Line breaks become spaces here too, so a pattern can span what were
                        // separate lines.
                        grammarMsg = grammarMsg.Replace("\r\n", " ").Replace("\r", " ").Trim().Replace("\n", " ");

                        var r = new Regex(prc_REGEX, RegexOptions.IgnoreCase);
                        var m = r.Match(grammarMsg);
                        // With message "pay 123" and the pattern above, the result is "♫♫♫ S",
                        // five spaces, then "123". Each group adds a space, and groups missing
                        // from the pattern add nothing else.
                        if (m.Success)
                        {
                            checkRegexUsed = "";
                            checkRegexUsed = "♫♫♫ S";
                            checkRegexUsed += @" " + m.Groups["Even"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["Odd"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["CReg"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["BReg"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["ASR"].Value.Trim();
                            {
                                return checkRegexUsed;
                            }
                        }
                        else
                        {
                            checkRegexUsed = "";


                            // All group values are empty after a miss, giving "♫♫♫ F" and five
                            // spaces, which a later piece may replace.
                            checkRegexUsed = "♫♫♫ F";
                            checkRegexUsed += @" " + m.Groups["Even"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["Odd"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["CReg"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["BReg"].Value.Trim();
                            checkRegexUsed += @" " + m.Groups["ASR"].Value.Trim();
                        }

                    }
                }
                else
                {
                    // Without '|', the whole grammar is one pattern with the same token expansion.
                    string prc_REGEX = UsedGrammar.Replace("\r\n", " ").Replace("\r", " ").Trim().Replace("\n", " ").Replace("K?", "A-Za-z0-9").Replace("k?", "A-Za-z0-9").Replace("D+", "\\d").Replace("d+", "\\d").Replace("T?", @"\W").Replace("t?", @"\W");

                    grammarMsg = grammarMsg.Replace("\r\n", " ").Replace("\r", " ").Trim().Replace("\n", " ");

                    var r = new Regex(prc_REGEX, RegexOptions.IgnoreCase);
                    var m = r.Match(grammarMsg);
                    if (m.Success)
                    {
                        checkRegexUsed = "♫♫♫ S";
                        checkRegexUsed += @" " + m.Groups["Even"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["Odd"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["CReg"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["BReg"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["ASR"].Value.Trim();
                        {
                            return checkRegexUsed;
                        }
                    }
                    else
                    {
                        checkRegexUsed = "♫♫♫ F";
                        checkRegexUsed += @" " + m.Groups["Even"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["Odd"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["CReg"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["BReg"].Value.Trim();
                        checkRegexUsed += @" " + m.Groups["ASR"].Value.Trim();
                    }
                }
            }
            else
            {
                return checkRegexUsed;
            }


            {
                return checkRegexUsed;
            }
        }
    }
}
