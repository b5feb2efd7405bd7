// Stand-in for the XNA Framework namespaces that 007_part imports and does not use: no served
// package brings them for net48, so they are declared empty here and only 007_part compiles this.
namespace Microsoft.Xna.Framework { }
namespace Microsoft.Xna.Framework.Audio { }
namespace Microsoft.Xna.Framework.Content { }
namespace Microsoft.Xna.Framework.GamerServices { }
namespace Microsoft.Xna.Framework.Graphics { }
namespace Microsoft.Xna.Framework.Input { }
namespace Microsoft.Xna.Framework.Media { }
