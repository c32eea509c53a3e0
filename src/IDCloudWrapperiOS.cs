/*
 * Declares an IDCloudWrapperiOS class that has no members at all.
 */
using UnityEngine;

public class IDCloudWrapperiOS
{
}
