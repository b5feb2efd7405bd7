using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	/// <summary>
	/// The product is cast to float to match Calculate's return type.
	/// </summary>
	public override float Calculate() { return (float)(x * t); }
}
