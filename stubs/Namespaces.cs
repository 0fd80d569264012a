// Stand-in: namespaces that the program's `using` lines name but whose members it never calls
// (a local HTTP listener, the ActiveLock control, RJCP serial ports, Paytm checksum
// namespaces, MQTTnet's older namespaces). They only need to exist.
namespace Http_Listener { internal static class NamespacePlaceholder { } }
namespace AxACTIVELOCK1884Lib { internal static class NamespacePlaceholder { } }
namespace RJCP.IO.Ports { internal static class NamespacePlaceholder { } }
namespace PaytmChecksum { internal static class NamespacePlaceholder { } }
namespace paytm { internal static class NamespacePlaceholder { } }
namespace NAudio.Lame.AudioEncoders { internal static class NamespacePlaceholder { } }
namespace MQTTnet.Client.Options { internal static class NamespacePlaceholder { } }
namespace MQTTnet.Client.Subscribing { internal static class NamespacePlaceholder { } }
namespace MQTTnet.Extensions.ManagedClient { internal static class NamespacePlaceholder { } }
namespace MQTTnet.Server { internal static class NamespacePlaceholder { } }
