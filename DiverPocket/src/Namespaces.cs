// Namespaces that the first commit names only in using directives.
namespace DiverPocket.DL { }
namespace DiverPocket.Base { }
namespace DiverPocket.Export { }
namespace DiverPocket.Comm { }
namespace Telnetia.Exceptions.Gui { }
namespace VELROREN.ZigBee.Exceptions { }
