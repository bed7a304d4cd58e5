// Windows Runtime stand-in: the namespaces MetroSettings imports for its Windows Store build. It
// uses nothing from them, so they are empty. Built into the Game assembly, since an empty namespace
// exists only within its own compilation.
namespace Windows.ApplicationModel.Core { }
namespace Windows.Storage { }
namespace Windows.UI.Core { }
