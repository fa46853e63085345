/*
 * Pools preview and parent objects for each BuildingType in FIFO queues. Awake fills them from the
 * inspector containers, so at first the queues hold the prefab references themselves. Get methods
 * dequeue one object or return null when empty. Add methods deactivate the object, enqueue it and
 * reparent it under this buffer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class BuildingsBuffer : MonoBehaviour 
{
    [SerializeField] private BuildingInstanceContainer[] buildingContainers;
    [SerializeField] private Dictionary<BuildingType, Queue<GameObject>> _previews;
    private Dictionary<BuildingType, Queue<GameObject>> _parents;

    void Awake()
    {
        _previews = new Dictionary<BuildingType, Queue<GameObject>>();
        _parents = new Dictionary<BuildingType, Queue<GameObject>>();
        // Every enum value gets both queues, so later lookups by type find a queue even if no
        // container matches.
        foreach (BuildingType type in Enum.GetValues(typeof(BuildingType)).Cast<BuildingType>())
        {
            // A type with no matching containers gets empty queues, so its Get calls return null.
            var containers = buildingContainers.Where(b => b.Type == type).ToArray();

            _previews.Add(type, new Queue<GameObject>(containers.Select(b => b.Building.previewPrefab)));
            _parents.Add(type, new Queue<GameObject>(containers.Select(b => b.Building.parentObjectPrefab)));
        }
    }

    public GameObject GetParent(BuildingType type)
    {
        return _parents[type].Count > 0
            ? _parents[type].Dequeue()
            : null;
    }

    public void AddParent(BuildingType type, GameObject parent)
    {
        parent.SetActive(false);
        _parents[type].Enqueue(parent);
        parent.transform.SetParent(transform);
    }
    
    public GameObject GetPreview(BuildingType type)
    {
        return _previews[type].Count > 0
            ? _previews[type].Dequeue()
            : null;
    }

    public void AddPreview(BuildingType type, GameObject preview)
    {
        preview.SetActive(false);
        _previews[type].Enqueue(preview);
        preview.transform.SetParent(transform);
    }
}
