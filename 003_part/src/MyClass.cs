/// <summary>
/// Overrides Calculate to return x times the inherited s(0.02), cast to float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(x * base.s(0.02));
    }

    public MyClass()
    {
    }
}
