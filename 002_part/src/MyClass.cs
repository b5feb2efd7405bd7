/*
 * Overrides Calculate with a fixed formula over x and c.
 */
#pragma warning disable CS1591

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For x = 0 this gives 1.8 * (2 * c(20) - 0.5).
        return (float)(1.8 * (x - 0.5 + 2f * c(10f + (10f + x))));
    }
}
