/*
 * Map object id type, built implicitly from a long or from a numeric string.
 */
using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

[Serializable]
public sealed class Id_IMapObject : Id<IMapObject>
{
    public Id_IMapObject(int i) : base(i)
    {
    }

    public Id_IMapObject()
    {
    }

    public static implicit operator Id_IMapObject(long x)
    {
        // The cast keeps only the low 32 bits of the long.
        return new Id_IMapObject((int)x);
    }

    public static implicit operator Id_IMapObject(string x)
    {
        int val;
        // Any text that is not an int throws.
        if (!int.TryParse(x, out val))
            throw new Exception("failed to parse id from string '" + x + "'");

        return new Id_IMapObject(val);
    }
}
