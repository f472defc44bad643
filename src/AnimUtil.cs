/*
 * Caches Animator hash IDs by name so each string is hashed only once. The dictionary is created
 * lazily on the first lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AnimUtil
{
    static Dictionary<string, int> stateDict;

    public static int GetState(string _stateName)
    {
        if (stateDict == null)
        {
            stateDict = new Dictionary<string, int>();
        }

        int stateID;

        if (!stateDict.TryGetValue(_stateName, out stateID))
        {
            stateID = Animator.StringToHash(_stateName);
            stateDict.Add(_stateName, stateID);
        }

        return stateID;
    }
}
