/*
 * Inspector-set prefab, layer mask and transform list, with no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    public GameObject prefabToSpawn;
    public LayerMask layerMask;
    public List<Transform> objects = new List<Transform>();
    
}
