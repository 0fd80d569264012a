/*
 * Checks a message against the configured FailGrammar patterns and reports what matched. Each
 * pattern is written with brace tokens, which are rewritten into .NET regex syntax. The rewritten
 * pattern is then run case-insensitively against the message, after the message's own brace tokens
 * are normalized the same way. The result is a "Duplicate Pattern" string followed by the named
 * groups t, l, e, c and i, each prefixed with "->".
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MQTTnet;
using MQTTnet.Client;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Diagnostics.CodeAnalysis;
using System.Management;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using MQTTnet.Extensions.ManagedClient;
using NAudio;
using NAudio.Wave;
using NAudio.Lame;
using DirectShowLib;
using System.Speech.Synthesis;
using QrDisplayPaymentGateway.Properties;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Net.Security;
using System.ComponentModel.Design;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Http_Listener;
using System.Drawing.Printing;
using RestSharp;
using System.Data.SQLite;
using WebSocket4Net;

namespace QrDisplayPaymentGateway
{
    public partial class MainModule
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string checkRegexFail(string grammarMsg)
        {
            string sub = "";
            Match match = null;
            // A null or empty FailGrammar skips all matching, so the method returns "".
            if (!string.IsNullOrEmpty(FailGrammar))
            {
                if (FailGrammar.Contains('|'))
                {
                    // A '|' in FailGrammar separates independent patterns, so '|' cannot serve as
                    // regex alternation here. Each piece is tried in order until one matches.
                    string[] failGrammars = FailGrammar.Split('|');
                    for (int i = 0; i <= failGrammars.Length - 1; i++)
                    {
                        // A blank piece resets the result to "". A trailing '|', as in "a|",
                        // therefore makes the method return "" unless an earlier piece already
                        // matched and stopped the loop.
                        if ( failGrammars[i].ToString().Trim() == "")
                        {
                            sub = "";
                        }    
                        else
                        {
                            // The replacement order matters: {d}, {s} and {} become "->" before
                            // the group tokens are rewritten, and {t}, {l} and {e} open named
                            // groups through the "<%" prefix. If the rewritten text is not a valid
                            // regex, the Regex constructor throws ArgumentException, and the
                            // caller receives it.
                            string gst = failGrammars[i].Replace("{d}","->").Replace("{s}","->").Trim().Replace("{}","->").Replace("{<%}","(?:").Replace("{%>}","(?=.*").Replace("{=}","<%=").Replace("{|}","|..").Replace("{t}","<%t=").Replace("{=t}","<%=t").Replace("{l}","<%l=").Replace("{=l}","<%=l").Replace("{e}","<%e=") ;
                            // The message is normalized again on every pass, which changes nothing
                            // after the first pass because no brace tokens remain.
                            grammarMsg = grammarMsg.Replace("{d}","->").Replace("{s}","->").Trim().Replace("{}","->");
                            var rgx = new Regex(gst, RegexOptions.IgnoreCase);
                            match = rgx.Match(grammarMsg);
                            if (match.Success)
                            {
                                sub = "";
                                sub = "Duplicate Pattern ( ID = Found Match )";
                                // Groups that did not take part in the match return empty strings,
                                // so every result always has exactly five "->" segments.
                                sub += "->" + match.Groups["t"].Value.Trim();
                                sub += "->" + match.Groups["l"].Value.Trim();
                                sub += "->" + match.Groups["e"].Value.Trim();
                                sub += "->" + match.Groups["c"].Value.Trim();
                                sub += "->" + match.Groups["i"].Value.Trim();
                                // The first matching piece wins, and later pieces are never
                                // evaluated.
                                break;
                            }
                            else
                            {
                                // On a miss, the groups of a failed Match are all empty, giving
                                // "Duplicate Pattern->->->->->". For "a|b", a miss on "a" followed
                                // by a hit on "b" returns the hit string. Misses on both return
                                // this miss string.
                                sub = "";
                                sub = "Duplicate Pattern";
                                sub += "->" + match.Groups["t"].Value.Trim();
                                sub += "->" + match.Groups["l"].Value.Trim();
                                sub += "->" + match.Groups["e"].Value.Trim();
                                sub += "->" + match.Groups["c"].Value.Trim();
                                sub += "->" + match.Groups["i"].Value.Trim();
                            }
                        }
                    }
                    return sub;
                } 
                // A FailGrammar with no '|' is treated as one pattern, using the same token
                // rewrite as the loop.
                string FailGrammar1 = FailGrammar.Replace("{d}", "->").Replace("{s}", "->").Trim().Replace("{}", "->").Replace("{<%}", "(?:").Replace("{%>}", "(?=.*").Replace("{=}", "<%=").Replace("{|}", "|..").Replace("{t}", "<%t=").Replace("{=t}", "<%=t").Replace("{l}", "<%l=").Replace("{=l}", "<%=l").Replace("{e}", "<%e=");
                grammarMsg = grammarMsg.Replace("{d}", "->").Replace("{s}", "->").Trim().Replace("{}", "->");
                var rgx1 = new Regex(FailGrammar1, RegexOptions.IgnoreCase);
                match = rgx1.Match(grammarMsg);
                if (match.Success)
                {
                    sub = "Duplicate Pattern ( ID = Found Match )";
                    sub += "->" + match.Groups["t"].Value.Trim(); ;
                    sub += "->" + match.Groups["l"].Value.Trim(); ;
                    sub += "->" + match.Groups["e"].Value.Trim(); ;
                    sub += "->" + match.Groups["c"].Value.Trim();
                    sub += "->" + match.Groups["i"].Value.Trim();
                    return sub;
                }
                else
                {
                    sub = "Duplicate Pattern";
                    sub += "->" + match.Groups["t"].Value.Trim(); ;
                    sub += "->" + match.Groups["l"].Value.Trim(); ;
                    sub += "->" + match.Groups["e"].Value.Trim(); ;
                    sub += "->" + match.Groups["c"].Value.Trim();
                    sub += "->" + match.Groups["i"].Value.Trim();
                    return sub;
                }
            }
            return sub;
        }
    }
}
