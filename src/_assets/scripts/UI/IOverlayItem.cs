/// <summary>
/// Implemented by items that need a reference to their Overlay, as the dialog buttons do in order
/// to hide it.
/// </summary>
public interface IOverlayItem
{
	void SetOverlay(Overlay overlay);
}
