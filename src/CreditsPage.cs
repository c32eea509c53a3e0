/*
 * Activates the assigned SendEmail object once, when the page starts.
 */
using UnityEngine;

public class CreditsPage : MonoBehaviour
{
    public GameObject SendEmail;
    public GameObject Options;
	
    void Start()
    {
		SendEmail.SetActive(true);
	}
}
