/*
 * Matches an incoming message against one or more regular expressions held in SuccessGrammar and
 * turns named capture groups into a small JSON object string. Patterns are stored with %NAME%
 * placeholder tokens that are expanded into regex characters before compiling, and a pipe
 * separates alternative patterns. JsonText escapes each captured value so the hand-built JSON
 * stays well formed.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Web;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using ZXing;
using MQTTnet;
using MQTTnet.Server;
using MQTTnet.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Razorpay.Api;
namespace QrDisplayPaymentGateway
{
    public partial class MainModule
    {
        [System.Runtime.CompilerServices.MethodImpl(
System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string checkRegexSuccess(string grammarMsg)
        {
            
            // customData stays "" when no grammar is configured, and that is what the final else
            // returns.
            dynamic customData = "";
            if (!string.IsNullOrEmpty(SuccessGrammar))
            {
                // A pipe in the setting means several patterns. An alternation inside one pattern
                // must be written as %LINE%, which is expanded only after the split, so it is not
                // taken as a separator.
                if (SuccessGrammar.Contains("|"))
                {
                    var successGrammars = SuccessGrammar.Split('|');
                    for (int i = 0; i <= successGrammars.Length - 1; i++)
                    {
                        if (successGrammars[i].ToString().Trim() == "")
                        {
                            // A blank entry resets the result to "". If the last entry is blank
                            // and nothing matched earlier, the method returns "" rather than JSON.
                            customData = "";
                        }
                        else
                        {
                            // Placeholders become regex characters, e.g.
                            // "%ROUNDOPEN%\d+%ROUNDCLOSE%" becomes "(\d+)". Trim runs after the
                            // first two replacements, so surrounding spaces are removed before the
                            // later tokens are expanded.
                            string grammarS = successGrammars[i].Replace("%DOT%", ".").Replace("%COMMA%", ".").Trim().Replace("%MINUS%", "-").Replace("%ROUNDOPEN%", "(").Replace("%ROUNDCLOSE%", ")").Replace("%SQUAREOPEN%", "[").Replace("%SQURECLOSE%", "]").Replace("%Queston%", "?").Replace("%Asterix%", "*").Replace("%Uparrow%", "^").Replace("%LINE%", "|");
                            // The message gets the same first replacements as the pattern. It is
                            // reassigned on every pass, but repeating them leaves it unchanged.
                            grammarMsg = grammarMsg.Replace("%DOT%", ".").Replace("%COMMA%", ".").Trim().Replace("%MINUS%", "-");
                            Regex r = new Regex(grammarS, RegexOptions.IgnoreCase);
                            Match match = r.Match(grammarMsg);
                            if (match.Success)
                            {
                                customData = "";
                                customData = "{";
                                // A group name the pattern does not define, or a group that took
                                // no part in the match, gives an empty Value. A pattern therefore
                                // only needs the groups it uses.
                                customData += "\"txId\":\"" + JsonText(match.Groups["UPITransactionID"].Value.Trim());
                                customData += "\",\"status\":\"" + JsonText(match.Groups["Status"].Value.Trim());
                                customData += "\",\"vpa\":\"" + JsonText(match.Groups["UPIID"].Value.Trim());
                                customData += "\",\"name\":\"" + JsonText(match.Groups["MerchantName"].Value.Trim());
                                customData += "\",\"BankRefNo\":\"" + JsonText(match.Groups["BankRefNo"].Value.Trim()) + "\"}";
                                // The first matching pattern wins, and later entries are not
                                // tried.
                                break;
                            }
                            else
                            {
                                // On a miss every group is empty, giving
                                // {"txId":"","status":"","vpa":"","name":"","BankRefNo":""}. This
                                // is returned when the last entry is non-blank and no entry
                                // matched.
                                customData = "";
                                customData = "{";
                                customData += "\"txId\":\"" + JsonText(match.Groups["UPITransactionID"].Value.Trim());
                                customData += "\",\"status\":\"" + JsonText(match.Groups["Status"].Value.Trim());
                                customData += "\",\"vpa\":\"" + JsonText(match.Groups["UPIID"].Value.Trim());
                                customData += "\",\"name\":\"" + JsonText(match.Groups["MerchantName"].Value.Trim());
                                customData += "\",\"BankRefNo\":\"" + JsonText(match.Groups["BankRefNo"].Value.Trim()) + "\"}";
                            }
                        }
                    }
                    return customData;
                }
                else
                {
                    // Without a pipe, the whole setting is one pattern and is expanded the same
                    // way.
                    string singleS = SuccessGrammar.Replace("%DOT%", ".").Replace("%COMMA%", ".").Trim().Replace("%MINUS%", "-").Replace("%ROUNDOPEN%", "(").Replace("%ROUNDCLOSE%", ")").Replace("%SQUAREOPEN%", "[").Replace("%SQURECLOSE%", "]").Replace("%Queston%", "?").Replace("%Asterix%", "*").Replace("%Uparrow%", "^").Replace("%LINE%", "|");
                    grammarMsg = grammarMsg.Replace("%DOT%", ".").Replace("%COMMA%", ".").Trim().Replace("%MINUS%", "-");
                    Regex r = new Regex(singleS, RegexOptions.IgnoreCase);
                    Match match = r.Match(grammarMsg);
                    if (match.Success)
                    {
                        customData = "";
                        customData = "{";
                        customData += "\"txId\":\"" + JsonText(match.Groups["UPITransactionID"].Value.Trim());
                        customData += "\",\"status\":\"" + JsonText(match.Groups["Status"].Value.Trim());
                        customData += "\",\"vpa\":\"" + JsonText(match.Groups["UPIID"].Value.Trim());
                        customData += "\",\"name\":\"" + JsonText(match.Groups["MerchantName"].Value.Trim());
                        customData += "\",\"BankRefNo\":\"" + JsonText(match.Groups["BankRefNo"].Value.Trim()) + "\"}";
                        return customData;
                    }
                    else
                    {
                        // A failed match still returns the five-field JSON with all values empty,
                        // unlike the "" returned when no grammar is set.
                        customData = "";
                        customData = "{";
                        customData += "\"txId\":\"" + JsonText(match.Groups["UPITransactionID"].Value.Trim());
                        customData += "\",\"status\":\"" + JsonText(match.Groups["Status"].Value.Trim());
                        customData += "\",\"vpa\":\"" + JsonText(match.Groups["UPIID"].Value.Trim());
                        customData += "\",\"name\":\"" + JsonText(match.Groups["MerchantName"].Value.Trim());
                        customData += "\",\"BankRefNo\":\"" + JsonText(match.Groups["BankRefNo"].Value.Trim()) + "\"}";
                        return customData;
                    }
                }
            }
            else
            {
                return customData;
            }

        }

        /// <summary>
        /// JsonConvert.ToString yields a quoted, escaped JSON literal, and the Substring call drops
        /// the outer quotes. For example, a"b becomes "a\"b" and then a\"b. Null is treated as
        /// empty.
        /// </summary>
        private static string JsonText(string value)
        {
            string quoted = JsonConvert.ToString(value ?? "");
            return quoted.Substring(1, quoted.Length - 2);
        }
    }
}
