/*
 * Checks the text helpers on Global.f. These match payment messages against the success, fail and
 * pending grammar files, encrypt and decrypt strings reversibly, and read the IP list from ip.txt.
 */
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using QrDisplayPaymentGateway;
using Xunit;

[Collection("Global")]
public class HelperTests
{
    public HelperTests()
    {
        if (Global.f == null) Program.Start();
    }

    /// <summary>
    /// Each grammar file holds patterns separated by |. ReadGrammar must run after the files are
    /// written, or the checks would still use the old text.
    /// </summary>
    private static void LoadGrammars(string success, string fail, string pending)
    {
        File.WriteAllText(Path.Combine(Application.StartupPath, "successgrammar.txt"), success);
        File.WriteAllText(Path.Combine(Application.StartupPath, "failgrammar.txt"), fail);
        File.WriteAllText(Path.Combine(Application.StartupPath, "pendinggrammar.txt"), pending);
        Global.f.ReadGrammar();
    }

    [Fact]
    public void GrammarChecksUseTheFilesTheStartLoads()
    {
        LoadGrammars("nothing here|(?<UPITransactionID>[0-9]%Asterix%) credited by (?<UPIID>\\S+)",
            "nothing here|(?<t>\\w+) declined",
            "nothing here|(?<Even>[0-9]+) used");

        // Named groups fill the record: UPITransactionID becomes txId and UPIID becomes vpa, and
        // the other fields stay empty.
        Assert.Equal("{\"txId\":\"4711\",\"status\":\"\",\"vpa\":\"a@bank\",\"name\":\"\",\"BankRefNo\":\"\"}", Global.f.checkRegexSuccess("4711 credited by a@bank"));
        Assert.Equal("", (string)JObject.Parse(Global.f.checkRegexSuccess("no payment"))["txId"]);
        // A fail match puts the t group's value, card, into an arrow-separated record. Without a
        // match the record lacks the Found Match part.
        Assert.Equal("Duplicate Pattern ( ID = Found Match )->card->->->->", Global.f.checkRegexFail("card declined"));
        Assert.Equal("Duplicate Pattern->->->->->", Global.f.checkRegexFail("all good"));
        // Pending output is S followed by the Even group's digits on a match, and F without one.
        Assert.Equal("♫♫♫ S 42    ", Global.f.checkRegexUsed("42 used"));
        Assert.Equal("♫♫♫ F     ", Global.f.checkRegexUsed("fresh"));

        // A single pattern: %Asterix% repeats, and the record is whole JSON either way.
        LoadGrammars("ref(?<BankRefNo>[0-9]%Asterix%)$", "(?<t>x)|", "(?<Even>y)|");
        Assert.Equal("123", (string)JObject.Parse(Global.f.checkRegexSuccess("ref123"))["BankRefNo"]);
        Assert.Equal("", (string)JObject.Parse(Global.f.checkRegexSuccess("none"))["BankRefNo"]);

        // A blank last entry leaves an unmatched check empty.
        LoadGrammars("(?<Status>ok)|", "(?<t>x)|", "(?<Even>y)|");
        Assert.Equal("", Global.f.checkRegexSuccess("none"));
        Assert.Equal("", Global.f.checkRegexFail("none"));
        Assert.Equal("", Global.f.checkRegexUsed("none"));
    }

    [Fact]
    public void EncryptionRoundTripsAndBadInputGivesEmpty()
    {
        string first = Global.f.Sencrypt("9876543210 paid ₹10");
        string second = Global.f.Sencrypt("second value");
        Assert.NotEqual("9876543210 paid ₹10", first);
        Assert.Equal("9876543210 paid ₹10", Global.f.Sdecrypt(first));
        Assert.Equal("second value", Global.f.Sdecrypt(second));
        // Text that is not Base64 decrypts to empty instead of throwing, and empty input encrypts
        // to empty.
        Assert.Equal("", Global.f.Sdecrypt("not base64!"));
        Assert.Equal("", Global.f.Sencrypt(""));
    }

    [Fact]
    public void IpListIsFilledFromTheFileAndKeptWhenItIsMissing()
    {
        string file = Path.Combine(Application.StartupPath, "ip.txt");
        File.WriteAllLines(file, new[] { "127.0.0.1", "127.0.0.2" });
        Global.f.readIPFromFile();
        Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, Global.f.ipList);

        // Deleting ip.txt and reading again leaves the two addresses already loaded in place.
        File.Delete(file);
        Global.f.readIPFromFile();
        Assert.Equal(2, Global.f.ipList.Count);
    }
}
