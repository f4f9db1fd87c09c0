/*
 * Shows the warehouse-full message and picks one of two layouts depending on whether the warehouse
 * in the business sector has a further level defined. If a next level exists, the texts from the
 * settings are shown with a cancel button, and confirm closes as Ok. At the maximum level,
 * localized OK and max-capacity texts replace them, the cancel button is hidden, and confirm
 * closes through the cancel path. Initialize must run before OnConfirmClick because it sets the
 * flag that the click reads.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using UnityEngine;
using TMPro;

namespace Assets.Scripts.Engine.UI.Views.Popups
{
    public class WarehousePopUpView : BasePopupView
    {
        [SerializeField]
        private TextMeshProUGUI _titleText;
        [SerializeField]
        private TextMeshProUGUI _messageText;
        [SerializeField]
        private TextMeshProUGUI _confirmButtonText;
        [SerializeField]
        private TextMeshProUGUI _cancelButtonText;
        [SerializeField]
        private GameObject _confirmButton;
        [SerializeField]
        private GameObject _cancelButton;
          
        [Inject]
        public IMapObjectsData jMapObjectsData { get; set; }
        [Inject]
        public IGameManager jGameManager { get; set; }

        private bool _isNextWarehouseLvlAvailable;

        public override void Initialize(IPopupSettings settings)
        {
            NotEnoughSpacePopupSettings cSettings = (NotEnoughSpacePopupSettings)settings;
            _titleText.text = cSettings.Title;
            _cancelButtonText.text = cSettings.CancelButtonText;
            _isNextWarehouseLvlAvailable = CheckWarehouseLvl();
            if (_isNextWarehouseLvlAvailable)
            {
                _confirmButtonText.text = cSettings.ConfirmButtonText;
                _messageText.text = cSettings.Message;
                _cancelButton.SetActive(true);
            }
            else
            {
                // At the maximum level, the confirm text and message from the settings are not
                // used and fixed localized strings are shown instead.
                _confirmButtonText.text = LocalizationMLS.Instance.GetText("SHARED_BTN_OK", false);
                _messageText.text = LocalizationMLS.Instance.GetText("FULLWHPOPUP_MSG_MAX_CAPACITY", false);
                _cancelButton.SetActive(false);
            }
        }

        private bool CheckWarehouseLvl()
        {
            // Looks up the sector with id 1, finds its warehouse object and asks the map-object
            // data whether the same type exists at Level + 1. For a level-3 warehouse it checks
            // for level 4. The cast requires the found object to implement IWarehouseMapObject.
            var businessSector = jGameManager.CurrentUserCity.GetBusinessSectorById(new Id<IBusinessSector>(1));
            IMapObject warehouse = businessSector.FindMapObject(MapObjectintTypes.Warehouse);
            IWarehouseMapObject warehouseMapObject = (IWarehouseMapObject)warehouse;
            bool result = jMapObjectsData.IsPresentBuildingIdAndLevel(warehouseMapObject.ObjectTypeID, (warehouseMapObject.Level + 1));
            return result;
        }

        public void OnConfirmClick()
        {
            if (_isNextWarehouseLvlAvailable)
            {
                OnOkButtonClick();
            }
            else
            {
                OnCancelButtonClick();
            }
        }

        public void OnCancelClick()
        {
            OnCancelButtonClick();
        }
    }
}
