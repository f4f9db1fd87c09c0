/*
 * Signal whose only payload is a LoadCityMapCommandData instance.
 */
using AllaVex.StrangeIoC;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    public class SignalOnFinishLoadCityMapSequence : Signal<LoadCityMapCommandData> { }
}
