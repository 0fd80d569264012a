/*
 * Confirms that Program.Start reads a setting written beforehand (qrimagesize 30). It also checks
 * that when mp3size.txt and storage/chunkSize.txt are missing, Start uses 120 and 2000 and writes
 * those defaults back to the files.
 */
using System.IO;
using System.Windows.Forms;
using QrDisplayPaymentGateway;
using Xunit;

[Collection("Global")]
public class StartTests
{
    [Fact]
    public void StartLoadsWrittenSettingsAndCreatesMissingDefaults()
    {
        File.WriteAllText(Path.Combine(Application.StartupPath, "qrimagesize.txt"), "30");
        File.Delete(Path.Combine(Application.StartupPath, "mp3size.txt"));
        File.Delete(Path.Combine(Application.StartupPath, "storage", "chunkSize.txt"));

        Program.Start();

        Assert.Equal(30, Global.f.imagesize);
        Assert.Equal(120, Global.f.mp3size);
        Assert.Equal("120", File.ReadAllText(Path.Combine(Application.StartupPath, "mp3size.txt")));
        Assert.Equal("2000", File.ReadAllText(Path.Combine(Application.StartupPath, "storage", "chunkSize.txt")));
        Assert.NotNull(Global.mainform.pictureBox1);
    }
}
