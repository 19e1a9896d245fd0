// Stand-in for Unity namespaces the game only imports: UnityEngine.Assertions(.Comparers), UnityEngine.Networking, UnityEngine.Video, UnityEngineInternal (engine stand-in; see README).
namespace UnityEngine.Assertions { internal static class AssertionsNamespaceAnchor { } }

namespace UnityEngine.Assertions.Comparers { internal static class ComparersNamespaceAnchor { } }

namespace UnityEngine.Networking { internal static class NetworkingNamespaceAnchor { } }

namespace UnityEngine.Video { internal static class VideoNamespaceAnchor { } }

namespace UnityEngineInternal { internal static class UnityEngineInternalNamespaceAnchor { } }
