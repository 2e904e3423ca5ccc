namespace BelraVex.ObmeRix.UI.OptionsPages
{
  using System;

  /// <summary>
  /// Event handler
  /// </summary>
  public delegate void CategoryStatusChangingEventHandler(object sender, CategoryStatusChangingEventArgs e);
}

namespace BelraVex.ObmeRix
{
  using System;

  /// <summary>
  /// Event handler
  /// </summary>
  public delegate void OnOpenPageEventHandler(object sender, EventArgs e);
  
  /// <summary>
  /// Event handler
  /// </summary>
  public delegate void OnClosePageEventHandler(object sender, EventArgs e);
}
