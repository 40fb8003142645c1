/*
 * Holds a pool's source object, size limit, parent folder and idle instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
    public GameObject source;
    public int maxAmount;
    public GameObject folder;

    public List<GameObject> unusedList = new List<GameObject>();
}
