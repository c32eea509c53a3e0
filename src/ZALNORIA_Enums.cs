/*
 * Nested enumerations that the scene components use as inspector options, such as a quad's facing
 * axis and anchor, a note's severity, and the path mesh's texture mapping.
 */
using UnityEngine;


/// <summary>
/// Shared enums for the ZALNORIA scene tools.
/// </summary>
public class ZALNORIA_Enums
{
	public enum ENoteType
	{
		NONE = 0,
		INFO,
		WARNING,
		ERROR
	}
	
	public enum EUVChannel
	{
		UV = 0,
		UV2
	}
	
	/// <summary>
	/// Each member is turned into a pair of in-plane direction vectors by the quad generator.
	/// </summary>
	public enum EWorldAxes
	{
		X_PLUS = 0,
		X_MINUS,
		Y_PLUS,
		Y_MINUS,
		Z_PLUS,
		Z_MINUS
	}
	
	public enum EWorldPlanes
	{
		XY = 0,
		XZ,
		YZ
	}
	
	public enum EShiftChannels
	{
		TEXTURE = 0,
		UV
	}
	
	public enum EMaterialInstance
	{
		INSTANCE = 0,
		SHARED
	}
	
	public enum EMeshAnchor
	{
		CENTER = 0,
		TOP_LEFT,
		TOP_MIDDLE,
		TOP_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_MIDDLE,
		BOTTOM_RIGHT
	}
	
	public enum ERNSMapping
	{
		CONTINUOUS = 0,
		SECTIONS
	}
	
	public enum ERNSRiderState
	{
		PLAYING = 0,
		PAUSED,
		STOPPED
	}
}
