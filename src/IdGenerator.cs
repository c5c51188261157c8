/*
 * Hands out increasing integer ids from zero, one per call.
 */
using UnityEngine;

public class IDGenerator
{
    private int _nextID;

    public IDGenerator()
    {
        this._nextID = 0;
    }

    public int GenerateId()
    {
        return this._nextID++;
    }
}
