using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.BuildingsShopPanel
{
    /// <summary>
    /// Событие возникает после нажатия на строение с панели: не смотря не нехватку мощностей (requires more power).
    /// </summary>
    public class SignalOnNotEnoughPowerItemSelected : Signal
    {
    }
}
