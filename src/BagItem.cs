/*
 * Plain mutable data holder of four public fields, with no methods or checks.
 */
using UnityEngine;

public class BagItem
{
    public int ItemId;
    public ItemType ItemType;
    public int Cnt;
    public int Level;
}
