/// <summary>
/// Keeps base behavior, so each purchase reports success immediately without a store.
/// </summary>
public class IDInAppManageriOS : IDInAppManager
{
}
