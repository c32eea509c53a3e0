/*
 * StartWpadania plays every Animation in AnimacjeWlotu; Awake is empty.
 */
using UnityEngine;

public class WjazdPiasku : MonoBehaviour {
	
	public	Animation[] AnimacjeWlotu;
	
	void Awake()
	{
	}
	
	void StartWpadania()
	{
		for (int i = 0; i != AnimacjeWlotu.Length; ++i)
		{
			AnimacjeWlotu[i].Play();	
		}
	}
}
