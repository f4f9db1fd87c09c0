using System.Collections.Generic;
using UnityEngine;

namespace AllaVex.Isometry
{
    // An object of the isometric map that IsometryUtils.SortObjects orders by depth: the objects standing
    // behind it are drawn first; each gets its depth and then sorts itself.
    public interface IIsometryObject
    {
        Vector3 IsoSize { get; }
        IsoBox IsoBox { get; }
        IsoHexagon IsoHexagon { get; }
        float IsoDepth { get; set; }
        bool IsVisited { get; set; }
        List<IIsometryObject> ObjectsBehind { get; }
        bool IgnoreDepthSort { get; }

        void SortObject();
    }
}
