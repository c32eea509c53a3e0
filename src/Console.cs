/*
 * Holds inspector-set values and declares two static events, which this class never raises.
 */
using UnityEngine;
using System;

public class Console : MonoBehaviour 
{
	public double mPickedAspect = 0;
	public bool mIsRealShop = true;
    public string mPoints = "1000000";

	public static event System.Action EventBtnAddFishPressed;
	public static event System.Action EventBtnClearCloudPressed;
}
