using System;
using UnityEngine;

/// <summary>
/// One building type's pair of scene objects: the placement preview and the building itself.
/// </summary>
[Serializable]
public class BuildingPrefabs
{
    public BuildingType type;
    public GameObject previewPrefab;
    public GameObject parentObjectPrefab;
}
