/*
 * Handles one control on the upgrade panel. In Awake it finds a LongPressEventTrigger on the same
 * GameObject and forwards its long press as SignalOnLongPress, with this control as the payload.
 * It forwards pointer release as SignalOnPointerUp. Awake also sets ControlName to localized text
 * chosen by the serialized _upgradeControlType. Other code listens to the public signals rather
 * than to Unity events.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AllaVex.Engine.Utilities
{
    /// <summary>
    /// Represents interactions with upgrade panel controls: crystal, grid, speed     
    /// </summary>
    public class UpgradeLongTapControl : MonoBehaviour, IPointerUpHandler
    {
        /// <summary>
        /// Each value is mapped to a tooltip localization key in InitControl.
        /// </summary>
        public enum UpgradeControlType
        {
            Slot,
            Speed,
            Crystal,
            Experience,       
            IncreaseCityHallMoneyPool,
            DwellingHousesMaxCount,   
        }

        [SerializeField]
        private UpgradeControlType _upgradeControlType;

        private LongPressEventTrigger _longPress;

        /// <summary>
        /// ControlName is read once in Awake, so it keeps the text of the language active at that
        /// moment. It stays null for a type that InitControl does not handle.
        /// </summary>
        public string ControlName { get; private set; }

        /// <summary>
        /// The control passes itself as the payload, so one listener can serve several controls and
        /// tell them apart.
        /// </summary>
        public Signal<UpgradeLongTapControl> SignalOnLongPress = new Signal<UpgradeLongTapControl>();

        public Signal SignalOnPointerUp = new Signal();       

        /// <summary>
        /// Unity's event system calls this on pointer release, whether or not a long press
        /// happened.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            SignalOnPointerUp.Dispatch();
        }

        private void InitControl()
        {
            switch (_upgradeControlType)
            {
                case UpgradeControlType.Crystal:
                    ControlName = Singleton<LocalizationMLS>.Instance.GetText("UPGRADEPANEL_TOOLTIP_CRYSTAL");
                    break;

                case UpgradeControlType.Slot:
                    ControlName = Singleton<LocalizationMLS>.Instance.GetText("UPGRADEPANEL_TOOLTIP_SLOT");
                    break;

                case UpgradeControlType.Speed:
                    ControlName = Singleton<LocalizationMLS>.Instance.GetText("UPGRADEPANEL_TOOLTIP_SPEED");
                    break;

                case UpgradeControlType.Experience:
                    ControlName = Singleton<LocalizationMLS>.Instance.GetText("UPGRADEPANEL_TOOLTIP_EXP");
                    break;

                case UpgradeControlType.IncreaseCityHallMoneyPool:
                    ControlName = Singleton<LocalizationMLS>.Instance.GetText("UPGRADEPANEL_TOOLTIP_INCREASE_MONEY_POOL");
                    break;

                case UpgradeControlType.DwellingHousesMaxCount:
                    ControlName = Singleton<LocalizationMLS>.Instance.GetText("UPGRADEPANEL_TOOLTIP_INCREASE_DWELLING_HOUSES");
                    break;                 

                // Any other value leaves ControlName unset.
                default:
                    break;
            }
        }       

        /// <summary>
        /// This method is virtual, so a subclass that overrides it needs to call the base to keep
        /// the long-press hookup and the ControlName setup.
        /// </summary>
        protected virtual void Awake()
        {
            _longPress = GetComponent<LongPressEventTrigger>();

            // Without a LongPressEventTrigger, SignalOnLongPress never fires, but pointer-up still
            // works.
            if (_longPress != null)
            {
                _longPress.onLongPress.AddListener(OnLongPressCallback);
            }

            InitControl();
        }

        private void OnLongPressCallback()
        {
            SignalOnLongPress.Dispatch(this);
        }
    }
}
