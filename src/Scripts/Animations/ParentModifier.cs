/*
 * Keeps a stack of earlier parents: PushParent saves the tracked current parent and reparents the
 * transform, and PopParent restores the most recently saved one.
 */
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Battle;
using System.Collections.Generic;

namespace Assets.Scripts.Animations {
public class ParentModifier : MonoBehaviour 
{
    Transform _currentParent;
    List<Transform> _objects = new List<Transform>();

    public void Awake()
    {
        _currentParent = transform.parent;
    }

    public void Update()
    {
    }

    
   
    public void PushParent(Transform parent)
    {
        _objects.Add(_currentParent);
        transform.parent = parent;
        _currentParent = transform.parent;
    }

    public Transform PopParent()
    {
        // Needs a matching earlier PushParent; on an empty stack the index is -1 and the list
        // indexer throws.
        transform.parent = _objects[_objects.Count - 1];
        _objects.RemoveAt(_objects.Count - 1);
        _currentParent = transform.parent;
        return transform.parent;
    }
}
}
