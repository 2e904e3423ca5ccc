/*
 * Lists the ways a plog can be written as XML: full, filtered, or full including retired messages.
 */
namespace BelraVex.ObmeRix.Plog
{
  /// <summary>
  /// Various modes for plog xml output.
  /// </summary>
  public enum WriteMode
  {
    Full,
    Filtered,
    FullWithRetired
  }
}
