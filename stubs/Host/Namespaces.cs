// Stand-in for host namespaces that the mode imports but takes nothing from: one internal
// placeholder each, so that the using directives resolve.
namespace Agilent.SA.Data { internal class Placeholder { } }
namespace Agilent.SA.DataServices { internal class Placeholder { } }
namespace Agilent.SA.AppFramework { internal class Placeholder { } }
namespace Agilent.SA.Instrument.Shared { internal class Placeholder { } }
namespace Agilent.SA.SystemFramework { internal class Placeholder { } }
namespace Agilent.SA.SystemInterfaces { internal class Placeholder { } }
namespace Agilent.SA.VisualBasic { internal class Placeholder { } }
namespace Agilent.Sa.System { internal class Placeholder { } }
namespace Agilent.Sa.SystemBase { internal class Placeholder { } }
namespace Keysight.Sa.Plugin.Data { internal class Placeholder { } }
namespace Keysight.SA.Application.Instrument { internal class Placeholder { } }
namespace Keysight.SA.Application.System { internal class Placeholder { } }
namespace Keysight.SA.Common { internal class Placeholder { } }
namespace Keysight.SA.FactoryService { internal class Placeholder { } }
namespace Keysight.SA.Messages { internal class Placeholder { } }
namespace Keysight.SA.UI.AppFramework { internal class Placeholder { } }
