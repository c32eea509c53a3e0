/*
 * Holds a free-text note and a severity type for a scene object.
 */
using UnityEngine;

public class ZALNORIA_Note : MonoBehaviour
{
	public string _Text;
	public ZALNORIA_Enums.ENoteType _Type = ZALNORIA_Enums.ENoteType.NONE;
}
