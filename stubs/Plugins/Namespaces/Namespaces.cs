// Stand-in for third-party namespaces the project imports but uses nothing from (a namespace needs a type to be importable).
namespace Google2u { internal static class NamespaceMarker { } }
namespace CielaSpike { internal static class NamespaceMarker { } }
namespace ArabicSupport { internal static class NamespaceMarker { } }
namespace mxml { internal static class NamespaceMarker { } }
namespace StateMachineNamespace { internal static class NamespaceMarker { } }
namespace Command { internal static class NamespaceMarker { } }
namespace CSCell { internal static class NamespaceMarker { } }
namespace RegionsManager { internal static class NamespaceMarker { } }
namespace SubContentManager { internal static class NamespaceMarker { } }
namespace TOC { internal static class NamespaceMarker { } }
