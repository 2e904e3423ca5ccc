namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// Raised by DisplaceableQueue whenever its current position is assigned.
    /// </summary>
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);
}
