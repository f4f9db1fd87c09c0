using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Rx
{
    /// <summary>
    /// The production of the laboratory changed its state (started, crystals ready to collect, collected):
    /// the laboratory's map view shows or hides its crystals attention.
    /// </summary>
    public class SignalOnLaboratoryProducingStateChanged : Signal
    {
    }
}
