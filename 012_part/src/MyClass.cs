/*
 * Overrides Calculate to return a linear value built from t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: t = 0.5 gives 60 + 45 = 105.
        return 60f + t * 90f;
    }
}
