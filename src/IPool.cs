/*
 * Abstract base whose subclasses implement four abstract methods; the base only stores an in-pool
 * flag, set and read through SetInPool and GetInPool.
 */
using DG.Tweening;
using UnityEngine;
using System;
using Object = System.Object;

public abstract class IPool : Conditionable
{
    private bool inPool;

    public abstract void Init();

    public abstract void Reset();

    public abstract void Recycle();

    public abstract void OnDestroy();

    public void SetInPool(bool b)
    {
        inPool = b;
    }

    public bool GetInPool()
    {
        return inPool;
    }
}
