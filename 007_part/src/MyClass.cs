/*
 * Subclass of the Talnetec base parser whose Calculate returns base.s applied to t times pi,
 * scaled by 0.04 and z.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate() {
        // The double literal 0.04 makes the product a double, so the cast narrows it to float at
        // the end.
        return (float)(base.s(t * pi) * 0.04 * z);
    }
    public MyClass() {
    }
}
