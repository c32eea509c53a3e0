/*
 * Keeps the localized font switching but leaves the TextMesh text unchanged.
 */
using UnityEngine;

public class LocalizationTextMeshFont : LocalizationTextMesh
{
	protected override void UpdateText()
	{
	}
}
