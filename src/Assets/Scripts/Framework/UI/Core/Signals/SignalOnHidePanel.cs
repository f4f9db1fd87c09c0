/*
 * StrangeIoC signal that passes the affected UIPanelView to its listeners.
 */
using Assets.LanraRa.UI.Core.Views;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LanraRa.UI.Core.Signals
{
    public class SignalOnHidePanel : Signal<UIPanelView> { }
}
