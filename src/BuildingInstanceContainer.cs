/*
 * Holds one serialized BuildingPrefabs entry and exposes it and its type as read-only properties.
 */
using System;
using UnityEngine;

public class BuildingInstanceContainer : MonoBehaviour
{
    [SerializeField] private BuildingPrefabs building;
    public BuildingType Type { get { return building.type; } }
    public BuildingPrefabs Building { get { return building; } }
}
