/*
 * Calculate returns one fixed formula over inherited values.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Computed in double, then narrowed to float.
        return (float)((base.s(t * pi) * 0.04 * y * 22) - (t * 160));
    }
}
