// Stand-in: placeholder types for namespaces that the project imports but whose types it does not use.
// A namespace's placeholder goes once the namespace holds a real type of the stand-in.
namespace System.Windows.Ink { public static class InkNamespace { } }
namespace Microsoft.Phone.Controls.Maps.Platform { public static class PlatformNamespace { } }
namespace Microsoft.Phone.BackgroundAudio { public static class BackgroundAudioNamespace { } }
namespace Coding4Fun.Phone.Controls.Data { public static class DataNamespace { } }
namespace WP7CordovaClassLib.Cordova.Commands { public static class CommandsNamespace { } }
namespace WP7CordovaClassLib.Cordova.JSON { public static class JsonNamespace { } }
