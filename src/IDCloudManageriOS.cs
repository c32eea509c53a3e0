using UnityEngine;

/// <summary>
/// Adds nothing; behaves exactly like the base manager.
/// </summary>
public class IDCloudManageriOS : IDCloudManager
{
}
