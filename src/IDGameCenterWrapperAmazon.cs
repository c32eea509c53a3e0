/*
 * Adds nothing, so every call uses the base wrapper's default behavior.
 */
using UnityEngine;

public class IDGameCenterWrapperAmazon : IDGameCenterWrapper
{
}
