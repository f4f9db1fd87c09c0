/*
 * Parameterless StrangeIoC signal for a taxes attention tap, carrying no data.
 */
using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.Views.WorldSpaceUI
{
    public class SignalOnTaxesAttentionTap : Signal
    {

    }
}
