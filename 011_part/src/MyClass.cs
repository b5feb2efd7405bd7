/// <summary>
/// Overrides Calculate to return 1024 minus t; the constructor does nothing.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    /// <summary>
    /// For example, t of 24 yields 1000f.
    /// </summary>
    public override float Calculate() => 1024f - t;

    public MyClass()
    {
    }
}
