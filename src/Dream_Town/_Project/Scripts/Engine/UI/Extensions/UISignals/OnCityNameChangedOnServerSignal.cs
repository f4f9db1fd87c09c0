/*
 * Parameterless signal that the settings mediator dispatches after each city rename reply from the
 * server.
 */
namespace AllaVex.Engine.UI.Extensions.UISignals
{
    using strange.extensions.signal.impl;

    public class OnCityNameChangedOnServerSignal : Signal
    {
    }
}
