// Namespaces the scripts name in their usings and take nothing from.
namespace Saber.Base { }
namespace Saber.Util { }
namespace Saber.Controller { }
namespace Saber.Network { }
namespace Saber.Config { }
namespace AdUnion { }
namespace Mem.Data { }
