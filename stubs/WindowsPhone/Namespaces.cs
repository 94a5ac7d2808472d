// Stand-in: placeholder types for namespaces that the project imports but whose types it does not use.
// A namespace's placeholder goes once the namespace holds a real type of the stand-in.
namespace System.Windows.Ink { public static class InkNamespace { } }
namespace System.Windows.Media.Animation { public static class AnimationNamespace { } }
namespace System.Windows.Shapes { public static class ShapesNamespace { } }
namespace System.Device.Location { public static class LocationNamespace { } }
namespace Microsoft.Phone.BackgroundAudio { public static class BackgroundAudioNamespace { } }
namespace Coding4Fun.Phone.Controls.Data { public static class DataNamespace { } }
