/*
 * Defines the category status and search mode choices for the options pages. The Description
 * attributes give each status its shown text, which differs from the member name; for example,
 * Disable is shown as Disabled.
 */
namespace BelraVex.ObmeRix.UI.OptionsPages
{
  using System;
  using System.ComponentModel;

  /// <summary>
  /// Enum that lists all possible states of a selected category.
  /// </summary>
  public enum CategoryStatuses
  {
    [Description("Disabled")]
    Disable,
    [Description("Show All")]
    Show,
    [Description("Hide All")]
    Hide,
    [Description("Custom")]
    Custom
  }

  /// <summary>
  /// Enum that lists all possible search modes.
  /// </summary>
  public enum SearchMode
  {
    Instant,
    Delayed
  }
}
