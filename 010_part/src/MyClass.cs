/*
 * Defines a parser subclass whose Calculate override returns x multiplied by t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate() { return x * t; }
}
