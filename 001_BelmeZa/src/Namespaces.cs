// Namespaces that the game's files import and use nothing from.
namespace OpenLib.Util { }
namespace OpenLib.Util.RData { }
namespace CoreGame { }
namespace IxvaliaUI { }
