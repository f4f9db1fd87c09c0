using System;

#region using

#endregion

/// <summary>
/// LoadTerrains returns void and reports completion only through its optional callback.
/// </summary>
public interface IEnviromentMapController
{
    /// <summary>
    /// Загружает префабы с террейнами.
    /// </summary>
    void LoadTerrains(Action callback = null);
}
