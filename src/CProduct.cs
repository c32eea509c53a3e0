/*
 * Inspector-editable product entry; Store sets amount to 1 once it is owned, and reads extraPoints
 * and specialPack on purchase.
 */
using UnityEngine;

[System.Serializable]
public class CProduct
{
    public string id;
    public string price;
    public Texture2D icon;
    public int amount;
    public bool extraPoints;
    public bool specialPack;
}
