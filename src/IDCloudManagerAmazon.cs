/*
 * Declares IDCloudManagerAmazon, which inherits IDCloudManager without overriding anything.
 */
using UnityEngine;

public class IDCloudManagerAmazon : IDCloudManager
{
}
