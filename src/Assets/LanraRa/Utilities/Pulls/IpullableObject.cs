using System;

namespace Assets.LanraRa.Utilities.Pulls
{
    /// <summary>
    /// Extends ICloneable, so implementers must also provide Clone(), which returns object.
    /// </summary>
    public interface IPullableObject
    :ICloneable
    {
        // Объект пула, в котором находится текущий объект.
        IObjectsPull pullSource { get; set; }

        void OnPop();

        void OnPush();

        // Данный метод должен освобождать ресурсы объекта
        void FreeObject();

        // Данный метод должен уничтожать объект
        void DestroyObject();
    }
}
