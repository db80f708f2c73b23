/*
 * Holds a root's scattered objects and empties the list on Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScatterRoot : MonoBehaviour
{
    [HideInInspector]
    public List<ScatteredObject> scatteredObjects;

    void Awake()
    {
        scatteredObjects.Clear();
    }
}
