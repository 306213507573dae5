// The game's own namespaces that some files import while every class stands in the global namespace.
namespace Stores { }
namespace GameDataEnum { }
namespace ConsoleBravalia { }
namespace ClientCommon { }
namespace Math_NGUI { }
