// Stand-in for NAudio.Lame (not served for net48): the LAME preset names the settings use, and an
// MP3 writer with only the members the program calls. The encoding is done by Debian's lame.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using NAudio.Wave;

namespace NAudio.Lame
{
    public enum LAMEPreset
    {
        VBR_10, VBR_20, VBR_30, VBR_40, VBR_50, VBR_60, VBR_70, VBR_80, VBR_90, VBR_100,
        STANDARD, EXTREME, INSANE, MEDIUM,
    }

    /// <summary>
    /// Takes 16-bit PCM in the given format and, when disposed, writes it to the output stream as
    /// MP3. The output stream is left open.
    /// </summary>
    public class LameMP3FileWriter : Stream
    {
        private readonly Stream output;
        private readonly WaveFormat format;
        private readonly LAMEPreset preset;
        private readonly MemoryStream pcm = new MemoryStream();

        public LameMP3FileWriter(Stream outStream, WaveFormat format, LAMEPreset quality)
        {
            output = outStream;
            this.format = format;
            preset = quality;
        }

        public override void Write(byte[] buffer, int offset, int count) => pcm.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing && pcm.CanRead) Encode();
            base.Dispose(disposing);
        }

        private void Encode()
        {
            // VBR_10 is lame's lowest VBR quality (-V 9), VBR_100 its highest (-V 0).
            string quality = preset <= LAMEPreset.VBR_100
                ? "-V " + (9 - (int)preset)
                : "--preset " + preset.ToString().ToLowerInvariant();
            string args = "--quiet -r --signed --little-endian --bitwidth 16 -s "
                + (format.SampleRate / 1000.0).ToString(CultureInfo.InvariantCulture)
                + " -m " + (format.Channels == 1 ? "m" : "j") + " " + quality + " - -";
            ProcessStartInfo info = new ProcessStartInfo("lame", args)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using (Process p = Process.Start(info))
            {
                byte[] data = pcm.ToArray();
                pcm.Dispose();
                Task feed = Task.Run(() =>
                {
                    p.StandardInput.BaseStream.Write(data, 0, data.Length);
                    p.StandardInput.Close();
                });
                p.StandardOutput.BaseStream.CopyTo(output);
                feed.Wait();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new InvalidOperationException("lame exited with " + p.ExitCode);
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
