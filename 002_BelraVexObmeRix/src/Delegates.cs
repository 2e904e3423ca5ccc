namespace BelraVex.ObmeRix
{
  using System;

  /// <summary>
  /// Delegate declaration for parameterless action functions.
  /// </summary>
  public delegate void Action();
}
