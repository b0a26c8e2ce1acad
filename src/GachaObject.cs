/*
 * Holds a gacha result's display name and rarity type.
 */
using UnityEngine;

public class GachaObject : MonoBehaviour
{
    public string myName;
    public string myType;
}
