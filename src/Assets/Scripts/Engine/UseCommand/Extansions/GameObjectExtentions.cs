/*
 * Finds MonoBehaviour components that implement interface T, either on the GameObject or on it and
 * its children, returning all matches or only the first. When nothing matches, the single-result
 * methods return default, which is null for an interface. Each method throws SystemException if T
 * is not an interface.
 */
using System;
using System.Linq;
using UnityEngine;

public static class GameObjectExtensions
{
    public static T[] GetInterfaces<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new SystemException("Specified type is not an interface!");
        var mObjs = gObj.GetComponents<MonoBehaviour>();

        // Type.GetInterfaces also lists inherited interfaces, so a component implementing a
        // derived interface matches its base too; the cast through object lets the generic T
        // accept a MonoBehaviour.
        return (from a in mObjs where a.GetType().GetInterfaces().Any(k => k == typeof(T)) select (T)(object)a).ToArray();
    }

    public static T GetInterface<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new SystemException("Specified type is not an interface!");

        return GetInterfaces<T>(gObj).FirstOrDefault();
    }

    public static T GetInterfaceInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new SystemException("Specified type is not an interface!");

        return GetInterfacesInChildren<T>(gObj).FirstOrDefault();
    }

    public static T[] GetInterfacesInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new SystemException("Specified type is not an interface!");

        // GetComponentsInChildren includes the object itself and, by default, skips inactive
        // children.
        var mObjs = gObj.GetComponentsInChildren<MonoBehaviour>();

        return (from a in mObjs where a.GetType().GetInterfaces().Any(k => k == typeof(T)) select (T)(object)a).ToArray();
    }
}
