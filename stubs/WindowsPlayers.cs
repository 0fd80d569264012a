// Stand-in for two Windows host parts that play audio: the Windows Media Player control (WMPLib)
// and DirectShow (DirectShowLib's filter graph). Neither exists on this host; these plain
// stand-ins only let the program's player code build and run, and play nothing.
namespace WMPLib
{
    public interface IWMPControls
    {
        void play();
        void stop();
    }

    public interface WindowsMediaPlayer
    {
        string URL { get; set; }
        IWMPControls controls { get; }
    }
}

namespace DirectShowLib
{
    public interface IGraphBuilder
    {
        int RenderFile(string lpcwstrFile, string lpcwstrPlayList);
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public class FilterGraph : IGraphBuilder, IMediaControl
    {
        public int RenderFile(string lpcwstrFile, string lpcwstrPlayList) => 0;
        public int Run() => 0;
        public int Stop() => 0;
    }
}
