/*
 * Overrides Calculate to return 0.4 plus 0.4 times s(t * 60), cast to float.
 */
using Talnetec.Core;
using System;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	public override Single Calculate()
	{
		return (float)(0.4 + s(t * 60) * 0.4);
	}
	public MyClass()
	{
	}
}
