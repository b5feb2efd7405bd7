/*
 * Computes a value that rises linearly by six per unit of t.
 */
using System.Reflection.Emit;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
  public override float Calculate()
  {
    // For example, t of 1 gives 12.
    return 6f+t*6f;
  }
}
