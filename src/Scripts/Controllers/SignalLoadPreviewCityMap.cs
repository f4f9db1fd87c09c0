/*
 * Signal with a LoadCityMapCommandData payload, a separate type from SignalLoadCityMapSequence.
 */
using AllaVex.GameLogic.GameManager.Controllers;
using strange.extensions.signal.impl;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    public class SignalLoadPreviewCityMap : Signal<LoadCityMapCommandData>
    {

    }
}
