namespace Assets.Scripts.Engine.BuildingSystem.MapObjects.Components
{
    /// <summary>
    /// Target is read-only and is supplied through InitializeComponent. DisposeComponent nulls
    /// fields, so Target holds a value only between those two calls.
    /// </summary>
    public interface IMapObjectViewComponent
    {
        // Поле с указанием MapObjectView компонента для синхронизации.
        MapObjectView Target { get; }


        bool IsInitilized
        {
            get;
        }

        // Подключение в компонент его синхронизируемого объекта.
        void InitializeComponent(MapObjectView target);

        // Метод зануления всех полей, очистки, возврата в пулл для переиспользования в других объектах.
        void DisposeComponent();
    }
}
