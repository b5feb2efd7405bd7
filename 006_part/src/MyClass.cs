/*
 * Overrides Calculate with one float formula built from x, t and s.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, x = 1 and t = 0 give 1 + 8 * s(10).
        return (float)(x + (x * s((((10f * x) + (t * 10f)))) * 8f));
    }

}
