// Namespaces that only `using` lines name: no class of the game is in them, so each is declared empty
// to let those lines compile.
namespace Books { }
namespace Utils { }
namespace Cross { }
namespace Network { }
namespace Network.Packets { }
namespace Network.ServerPackets { }
namespace Network.ClientPackets { }
namespace Net { }
namespace SdkData { }
namespace TEXT { }
namespace GameEnum { }
namespace Ui { }
namespace Property { }
namespace Process { }
namespace DataTable { }
namespace Games.GlobeDefine { }
namespace Sdk.ResManager { }
// The tween library's namespace: Start and LoginRoot name it, but call nothing of it.
namespace DG.Tweening { }
