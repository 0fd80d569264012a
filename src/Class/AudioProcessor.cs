/*
 * Plays an audio file through one of three back ends: a COM player created by CLSID, an NAudio
 * WaveOutEvent, or a DirectShow filter graph. The back end is chosen by comparing audioDriver,
 * trimmed and lower-cased, with three configured strings. Each branch first stops and releases the
 * object left by the previous call, then stores its new one in the same Global.f field. Log
 * entries follow, and exceptions are caught and logged rather than thrown.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DirectShowLib;
using NAudio.Wave;

namespace QrDisplayPaymentGateway.Class;

public class AudioProcessor
{
    /// <summary>
    /// The lock is static, so it spans all instances. AudioAccess makes a new AudioProcessor for
    /// each task, so a per-instance lock would not serialize the calls.
    /// </summary>
    private static readonly object PlayLock = new object();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PlayAudio(string filePath)
    {
        try
        {
            // A missing file plays nothing, but the playback log lines below are still written.
            // One call at a time replaces the shared player.
            lock (PlayLock)
            if (File.Exists(filePath))
            {
                // If audioDriver matches none of the three strings, nothing plays, yet the log
                // lines are still written.
                if (Global.f.audioDriver.ToString().Trim().ToLower() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(100286).ToString().Trim()
                    .ToLower())
                {
                    // Teardown errors are swallowed so that a broken previous player cannot block
                    // creating the new one.
                    try
                    {
                        if (Global.f.player != null)
                        {
                            Global.f.player.controls.stop();
                            Marshal.ReleaseComObject(Global.f.player);
                        }
                    }
                    catch
                    {
                    }
                    Global.f.player = (WMPLib.WindowsMediaPlayer)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(89562))));
                    Global.f.player.URL = filePath;
                    // play(), like Play() and Run() in the other branches, returns without waiting
                    // for the audio to end. The lock therefore covers only the swap of players,
                    // not playback.
                    Global.f.player.controls.play();
                }
                else if (Global.f.audioDriver.ToString().Trim().ToLower() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(85112).ToString().Trim()
                    .ToLower())
                {
                    try
                    {
                        if (Global.f.waveOut != null)
                        {
                            Global.f.waveOut.Stop();
                            Global.f.waveOut.Dispose();
                            // The reader is disposed only inside the waveOut null check, because
                            // both are set together below.
                            Global.f.audioFileReader.Dispose();
                        }
                    }
                    catch
                    {
                    }
                    Global.f.waveOut = new WaveOutEvent();
                    // If AudioFileReader throws, Global.f.waveOut already holds a new,
                    // uninitialised WaveOutEvent, and the exception goes to the outer catch.
                    Global.f.audioFileReader = new AudioFileReader(filePath);
                    Global.f.waveOut.Init(Global.f.audioFileReader);
                    Global.f.waveOut.Play();
                }
                else if (Global.f.audioDriver.ToString().Trim().ToLower() == btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(100304).ToString().Trim()
                    .ToLower())
                {
                    try
                    {
                        if (Global.f.mediaControl != null)
                        {
                            Global.f.mediaControl.Stop();
                            // mediaControl is the same COM object as graphBuilder under another
                            // interface, so one release covers both.
                            Marshal.ReleaseComObject(Global.f.graphBuilder);
                        }
                    }
                    catch
                    {
                    }
                    // A fresh graph is built on each call; the previous one is stopped and released
                    // above.
                    Global.f.graphBuilder = (IGraphBuilder)new FilterGraph();
                    Global.f.mediaControl = (IMediaControl)Global.f.graphBuilder;
                    // RenderFile chooses and connects the filters for the file; its second
                    // argument must be null.
                    Global.f.graphBuilder.RenderFile(filePath, null);
                    Global.f.mediaControl.Run();
                }
            }
            try
            {
                WebSocketProcessor.InsertLog(DateTime.Now + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(136294) + filePath + Environment.NewLine);
                WebSocketProcessor.InsertLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(136324));
            }
            catch
            {
            }
        }
        catch (Exception ex)
        {
            try
            {
                // The inner try stops a logging failure from escaping the method.
                WebSocketProcessor.InsertLog(DateTime.Now + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(136538) + filePath + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(136586) + ex.Message + Environment.NewLine);
                WebSocketProcessor.InsertLog(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(136324));
            }
            catch
            {
            }
        }
    }
}
