// Namespaces of plug-ins the game imports without using any of their types (Soomla store, Photon,
// HOTween, UnitySteer, MiniJSON, Unity UI, Anti-Cheat storage): each holds one marker type, so that
// the imports resolve.
namespace Soomla { class Namespace { } }
namespace Soomla.Highway { class Namespace { } }
namespace Soomla.Store { class Namespace { } }
namespace ExitGames.Client.Photon { class Namespace { } }
namespace Holoville.HOTween { class Namespace { } }
namespace UnitySteer2D.Behaviors { class Namespace { } }
namespace MiniJSON { class Namespace { } }
namespace UnityEngine.UI { class Namespace { } }
namespace CodeStage.AntiCheat.Plugins.AndroidNative { class Namespace { } }
namespace CodeStage.AntiCheat.Storage { class Namespace { } }
