/*
 * Overrides the inherited calculation to return t times y times one hundredth of z, as a float.
 */
using Talnetec.Core.Utils;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The 0.01 literal makes the product double before the float cast; t=2, y=3, z=50 gives 3.
        return (float)(this.t * this.y * (this.z * 0.01));
    }
}
