/*
 * Serializable holder pairing an id with a name and CONFIG_TYPE.
 */
using UnityEngine;

[System.Serializable]
public class ProductSlot
{
    public string name;
    public CONFIG_TYPE type;
    public int id;
    /// <summary>
    /// Sets only id; name stays null and type its default value.
    /// </summary>
    public ProductSlot(int myId) {
        id = myId;
    }
}
