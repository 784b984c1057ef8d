// Namespaces that some files import (using) but that hold nothing the game uses; declared here so
// the imports resolve.
namespace HNGameScripts { }
namespace GameScripts.Data { }
namespace HNGameInternal { }
namespace ConstantsContainer { }
namespace UI { }
