/*
 * Abstract base for items, with empty virtual Awake, Start and Update for subclasses to override.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    protected virtual void Awake()
    {

    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {

    }
}
