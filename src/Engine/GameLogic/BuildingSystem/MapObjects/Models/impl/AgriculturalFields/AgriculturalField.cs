/*
 * Models a crop field that takes one seed product, counts down a growing timer and pays out the
 * crop on harvest. StartGrowing checks the field, tells the server, takes the seed from player
 * resources and starts a timer whose ticks update GrowingTimeLeft and whose end leaves the field
 * in Progress3; Harvest then credits the product and experience and empties the field. Skipping
 * and fertilizing change GrowingTimeLeft and restart the timer through RefreshTimerTimeout, which
 * records elapsed time in _totalGrowingTime. Server calls carry empty callbacks, and local state
 * changes at once without waiting for replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine;
using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using strange.extensions.signal.impl;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields
{
	public class AgriculturalField : MapBuilding, IAgriculturalField
	{
        #region Json fields
        /// <summary>
        /// Saved in-progress crop as read from JSON; InitializeBuildingTimers rebuilds
        /// CurrentGrowingPlant from it when incoming_goods is present.
        /// </summary>
        private class CurrentProducingGood
        {
            [JsonProperty(PropertyName = "product_id")]
            public int product_id { get; set; }

            [JsonProperty(PropertyName = "done_at")]
            public float done_at { get; set; }

            [JsonProperty(PropertyName = "incoming_goods")]
            public Dictionary<Id<Product>, int> incoming_goods { get; set; }

            [JsonProperty(PropertyName = "amount")]
            public int amount { get; set; }

            [JsonProperty(PropertyName = "type")]
            public int type { get; set; }
        }

        /// <summary>
        /// Shared by reference with clones through CopyMembersTo, so a clone's plant list is the
        /// same list object.
        /// </summary>
        [JsonProperty(PropertyName = "rules")]
	    private RulesJson _jsonData = new RulesJson();

        private class RulesJson
        {
            [JsonProperty(PropertyName = "available_producing_goods")]
            public List<IProducingItemData> AvaliableProducingGoods = new List<IProducingItemData>();
        }

        [JsonProperty(PropertyName = "current_producing_good")]
        private CurrentProducingGood currentProducingGood = new CurrentProducingGood();
        #endregion

        #region Properties
        private readonly Signal _onGrowingStart = new Signal();
		public Signal OnGrowingStart { get { return _onGrowingStart; } }

		private readonly Signal _onHarvestStarted = new Signal();
		public Signal OnHarvestStarted { get { return _onHarvestStarted; } }

		private readonly Signal<bool> _onHarvestEnded = new Signal<bool>();
		public Signal<bool> OnHarvestEnded { get { return _onHarvestEnded; } }

		private readonly Signal<IProducingItemData> _onFinishGrowing = new Signal<IProducingItemData>();
		public Signal<IProducingItemData> OnFinishGrowing { get { return _onFinishGrowing; } }

		public IProducingItemData CurrentGrowingPlant { get; set; }

        [Inject]
        public OnChangeGrowingState jOnChangeGrowingState { get; set; }

        [Inject]
        public OnProductProduceAndCollectSignal jOnProductProduceAndCollectSignal { get; set; }

        [Inject]
        public SignalPushPlantGrowingStarted jSignalPushPlantGrowingStarted { get; set; }

        [Inject]
        public SignalPushPlantGrowingFinished jSignalPushPlantGrowingFinished { get; set; }

        [Inject]
        public IProductsData jProductsData { get; set; }

		[Inject]
		public SignalOnStartProduceGoodOnFactory jSignalOnStartProduceGoodOnFactory { get; set; }

        [Inject]
		public  SignalOnSkipProduction jSignalOnSkipProduction { get; set; }

        [Inject]
        public SignalOnNanoGemsDropped jSignalOnNanoGemsDropped { get; set; }

        public override MapObjectintTypes MapObjectType
		{
			set { }
			get { return MapObjectintTypes.AgriculturalField; }
		}

        [JsonProperty(PropertyName = "fertilizer")] 
        public Id<Product> FertilizerProductId { get; set; }

	    public bool IsFertilized { get { return CurrentGrowingPlant != null && CurrentGrowingPlant.IsBoosted; } }

	    private static string PlantingSoundName
	    {
	        get { return "planting"; }
	    }

	    /// <summary>
	    /// Static, so all fields share one clip, loaded again in each instance's PostConstruct; a
	    /// null clip just skips the sound.
	    /// </summary>
	    private static AudioClip plantingAudioClip;

	    private bool _timerStarted;

		/// <summary>
		/// Empty with no plant; Progress3 once time left or producing time is zero or less;
		/// otherwise by the share grown: with ProducingTime 100, 60 s left gives (100-60)*100/100 =
		/// 40, so Progress1, and 30 s left gives 70, so Progress2.
		/// </summary>
		public AgriculturalFieldState CurrentState
		{
			get
			{
				if (CurrentGrowingPlant == null)
				{
					return AgriculturalFieldState.Empty;
				}

				if (CurrentGrowingPlant.ProducingTime <= 0 || GrowingTimeLeft <= 0)
				{
					return AgriculturalFieldState.Progress3;
				}

				var percentLeft = (CurrentGrowingPlant.ProducingTime - GrowingTimeLeft) * 100f / CurrentGrowingPlant.ProducingTime;
				if (percentLeft < 50)
				{
					return AgriculturalFieldState.Progress1;
				}

				return AgriculturalFieldState.Progress2;
			}
		}
		public float GrowingTimeLeft { get; set; }
        /// <summary>
        /// Rounded to the nearest whole second for display, e.g. 59.6 gives 60.
        /// </summary>
        public int GrowingTimeLeftInt { get { return Mathf.RoundToInt(GrowingTimeLeft); } }

		public bool IsHarvesting { get; set; }

		public List<IProducingItemData> AvaliablePlants
		{
			get { return _jsonData.AvaliableProducingGoods; }
			set { _jsonData.AvaliableProducingGoods = value; }
		}
        #endregion
        #region Main methods
        /// <summary>
        /// prototype must implement IAgriculturalField, otherwise the as-cast yields null and the
        /// first read throws; the plant list and current plant are taken by reference.
        /// </summary>
        public override void InitFromPrototype(Api.IMapObject prototype)
		{
			base.InitFromPrototype(prototype);
			var asAgriculturalField = prototype as IAgriculturalField;

            CurrentGrowingPlant = asAgriculturalField.CurrentGrowingPlant;
			GrowingTimeLeft = asAgriculturalField.GrowingTimeLeft;
            AvaliablePlants = asAgriculturalField.AvaliablePlants;
            FertilizerProductId = asAgriculturalField.FertilizerProductId;
		}

        /// <summary>
        /// Restores a saved crop: done_at, truncated to int, becomes both the producing time and
        /// the time left, so the progress stages restart from 0% of the remaining time. The seed
        /// and the harvested product both use product_id.
        /// </summary>
        public override void InitializeBuildingTimers()
        {
            base.InitializeBuildingTimers();
            if (currentProducingGood != null && currentProducingGood.incoming_goods != null)
            {
                CurrentGrowingPlant = new ProducingItemData();
                CurrentGrowingPlant.Amount = currentProducingGood.amount;
                CurrentGrowingPlant.ProducingTime = (int)currentProducingGood.done_at;
                CurrentGrowingPlant.IncomingProducts = new Dictionary<Id<Product>, int>();
                CurrentGrowingPlant.IncomingProducts.Add(currentProducingGood.product_id, currentProducingGood.amount);
                CurrentGrowingPlant.OutcomingProducts = currentProducingGood.product_id;
                CurrentGrowingPlant.IsBoosted = currentProducingGood.type == 26;

                GrowingTimeLeft = CurrentGrowingPlant.ProducingTime;

                ResumeGrowing();
            }
        }
        [PostConstruct]
        public void PostConstruct()
        {
            plantingAudioClip = jSoundManager.LoadSfx(PlantingSoundName);
        }

        public void StartHarvesting()
        {
            if (this.IsHarvesting)
            {
                return;
            }

            Harvest();
        }

        /// <summary>
        /// CurrentGrowingPlant is not copied here, while _jsonData and currentProducingGood are
        /// shared with the clone rather than duplicated.
        /// </summary>
        protected override void CopyMembersTo(Api.IMapObject result)
        {
            base.CopyMembersTo(result);
            var result1 = result as AgriculturalField;

            result1._jsonData = this._jsonData;
            result1.FertilizerProductId = this.FertilizerProductId;
            result1.currentProducingGood = this.currentProducingGood;
            result1.GrowingTimeLeft = this.GrowingTimeLeft;
            result1.AvaliablePlants = this.AvaliablePlants;
        }

        public override object Clone()
        {
            // The binder must supply an AgriculturalField, since the as-cast gives null otherwise
            // and CopyMembersTo then fails.
            var cell = Binder.GetInstance<IAgriculturalField>() as AgriculturalField;
            CopyMembersTo(cell);
            return cell;
        }
        #endregion
        #region Growing field
        /// <summary>
        /// Does nothing while harvesting, for a null plant, or unless the field is Empty. Only the
        /// first incoming product is checked, and only against AvaliablePlants, not against the
        /// player's stock.
        /// </summary>
        public void StartGrowing(IProducingItemData plant)
		{
			if (this.IsHarvesting)
			{
				return;
			}

			if (plant == null)
			{
				return;
			}
			if (this.CurrentState != AgriculturalFieldState.Empty)
			{
				return;
			}
			var plan = plant.IncomingProducts.First();
			var isPlayerResourcesOk = AvaliablePlants.Count(p => p.IncomingProducts.Keys.Contains(plan.Key)) > 0;
			if (!isPlayerResourcesOk)
			{
				return;
			}
			SendStartGrowingToServer(plant, plan);

		}

		/// <summary>
		/// Tells the server, then updates local state without waiting: removes pl.Value units of
		/// the seed, keeps the object returned by Clone rather than plant itself as
		/// CurrentGrowingPlant, and zeroes _totalGrowingTime so tick math counts from this start.
		/// </summary>
		private void SendStartGrowingToServer(IProducingItemData plant, KeyValuePair<Id<Product>, int> pl)
		{
			Debug.Log("StartGrowing: on client done", true);

            jServerCommunicator.StartGrowing(GetMapIDString, pl.Key, () => { });
			jSignalOnStartProduceGoodOnFactory.Dispatch(new ProdactionStartInfo(pl.Key.Value, Name, plant));

			if (plantingAudioClip != null)
			{
				jSoundManager.PlaySfx(plantingAudioClip);
			}

			jPlayerProfile.PlayerResources.RemoveProducts(new Dictionary<Id<Product>, int>() { { pl.Key, pl.Value } });

			CurrentGrowingPlant = (ProducingItemData)plant.Clone();
			CurrentGrowingPlant.IsBoosted = false;
			GrowingTimeLeft = plant.ProducingTime;
			_totalGrowingTime = 0;
			// Dispatched before the timer starts, so listeners see the new plant at Progress1, or
			// at Progress3 if ProducingTime is zero or less.
			jOnChangeGrowingState.Dispatch(MapID, CurrentState);
			_timer = jTimerManager.SetTimeout(plant.ProducingTime, 0.5f, OnFinishGrow, OnGrowTick, true);
			jSignalPushPlantGrowingStarted.Dispatch(plant, plant.ProducingTime);

			OnGrowingStart.Dispatch();
		}


		/// <summary>
		/// Restarts the countdown from GrowingTimeLeft, cancelling any existing timer first so an
		/// earlier one does not keep ticking; returns false and starts nothing when no time is left
		/// or no plant is set. _totalGrowingTime is left as it is.
		/// </summary>
		public bool ResumeGrowing()
		{
			if (GrowingTimeLeft > 0 && CurrentGrowingPlant != null)
			{
				if (_timer != null)
				{
					_timer.CancelTimeout();
					_timer = null;
				}
				_timerStarted = true;

			    _timer = jTimerManager.SetTimeout(GrowingTimeLeft, 0.5f, OnFinishGrow, OnGrowTick, true);
				jSignalPushPlantGrowingStarted.Dispatch(CurrentGrowingPlant, GrowingTimeLeft);
				return true;
			}

			_timerStarted = false;
			return false;
		}
		/// <summary>
		/// Resets the field to Empty and notifies state listeners.
		/// </summary>
		public virtual void ClearField()
		{
			GrowingTimeLeft = 0;
			CurrentGrowingPlant = null;
			jOnChangeGrowingState.Dispatch(MapID, CurrentState);
		}

		private ITimer _timer = null;
		private float _totalGrowingTime = 0;

		#endregion
		#region Tick methods 

		/// <summary>
		/// Recomputes time left from the timer's time minus the offset in _totalGrowingTime,
		/// dispatching only when the stage changes. Example: ProducingTime 100, fertilized with 80
		/// s left gives 40 s left and an offset of 60; a tick at time 10 gives 100 - 10 - 60 = 30.
		/// </summary>
		private void  OnGrowTick(float time)
		{
			var currentState = this.CurrentState;
			if (CurrentGrowingPlant == null)
			{
				return;
			}
			GrowingTimeLeft = CurrentGrowingPlant.ProducingTime - time - _totalGrowingTime;

			if (!_timerStarted)
			{
				_timerStarted = true;
			}
			if (currentState != this.CurrentState)
			{
				jOnChangeGrowingState.Dispatch(MapID, CurrentState);
			}
		}

		/// <summary>
		/// Server verification and finish signals are sent only if a plant is set; GrowingTimeLeft
		/// is forced to 0 so CurrentState reads Progress3 and the crop can be harvested.
		/// </summary>
		private void OnFinishGrow()
		{
			if (CurrentGrowingPlant != null)
			{
                jServerCommunicator.VerifyGrowing(GetMapIDString, seconds => { });
				jSignalPushPlantGrowingFinished.Dispatch(CurrentGrowingPlant);
				OnFinishGrowing.Dispatch(CurrentGrowingPlant);
			}
			_timerStarted = false;

			GrowingTimeLeft = 0;
			jOnChangeGrowingState.Dispatch(MapID, CurrentState);
		}

		/// <summary>
		/// Requires a plant in Progress3. IsHarvesting stays true throughout, so StartHarvesting
		/// and StartGrowing return early if a listener calls them meanwhile. Credits Amount of the
		/// first incoming product and adds experience of ExperienceUp times that amount, e.g. 3 × 4
		/// = 12; the field is cleared before experience is added.
		/// </summary>
		private void Harvest()
		{
			if (this.IsHarvesting)
			{
				return;
			}

			if (CurrentGrowingPlant == null)
			{
				Debug.LogWarning("Harvest: nothing to harvest", true);
				return;
			}

			if (CurrentState != AgriculturalFieldState.Progress3)
			{
				Debug.LogWarning("Harvest: harvest is not ready yet", false);
				return;
			}

			// nanoGems arrive in the callback, independent of the local harvest that proceeds
			// right away.
			jServerCommunicator.Harvesting(GetMapIDString, this.GameManager.CurrentUserCity.Id, (nanoGems) =>
			{
				if (nanoGems > 0)
				{
					jSignalOnNanoGemsDropped.Dispatch(nanoGems);
				}
			});

			Debug.Log("StartHarvesting: on client done. Field: " + MapID, true);
			this.IsHarvesting = true;
			_onHarvestStarted.Dispatch();

			var kvp = new KeyValuePair<Id<Product>, int>(CurrentGrowingPlant.IncomingProducts.First().Key, CurrentGrowingPlant.Amount);
			jPlayerProfile.PlayerResources.AddProduct(kvp.Key, kvp.Value);
			ClearField();
			CurrentGrowingPlant = null;
			jOnChangeGrowingState.Dispatch(MapID, CurrentState);

			_onHarvestEnded.Dispatch(true);

			var product = jProductsData.GetProduct(kvp.Key.Value);

			Debug.Log("Harvest done on field: " + this.MapID + ", product: " + kvp.Key + ", count: " + kvp.Value + ", experience: " + product.ExperienceUp * kvp.Value, true);
			jPlayerProfile.CurrentLevelData.AddExperience(product.ExperienceUp * kvp.Value, true);
			jOnProductProduceAndCollectSignal.Dispatch(this, kvp.Key, kvp.Value);
			
			this._onHarvestEnded.Dispatch(true);

			this.IsHarvesting = false;
		}

        /// <summary>
        /// No-op without a running timer; otherwise CurrentGrowingPlant must be set. Stores
        /// already-grown time as ProducingTime - GrowingTimeLeft so OnGrowTick continues from the
        /// new remainder, restarts the timer for that remainder, and sends the finished then
        /// started push signals so their listeners get the new remaining time.
        /// </summary>
        public void RefreshTimerTimeout()
        {
            if (_timer == null)
                return;

            var currentState = CurrentState;

            _timer.CancelTimeout();
            _timer = null;

            _totalGrowingTime = CurrentGrowingPlant.ProducingTime - GrowingTimeLeft;

            _timer = jTimerManager.SetTimeout(GrowingTimeLeft, 0.5f, OnFinishGrow, OnGrowTick, true);
            jSignalPushPlantGrowingFinished.Dispatch(CurrentGrowingPlant);
            jSignalPushPlantGrowingStarted.Dispatch(CurrentGrowingPlant, GrowingTimeLeft);
            if (currentState != CurrentState)
            {
                jOnChangeGrowingState.Dispatch(MapID, CurrentState);
            }
        }
		#endregion

		#region Skip growing methods
		/// <summary>
		/// Does nothing once growing is over. Charges hardCost, sets time left to 0 and restarts
		/// the timer, so CurrentState reads Progress3 at once.
		/// </summary>
		public void SkipGrowingTimer(int hardCost)
		{
			if (GrowingTimeLeft <= 0)
			{
				return;
			}

            jServerCommunicator.SkipAgriculturalGrowing(this.GameManager.CurrentUserCity.Id, GetMapIDString,
                res => {});


			jSignalOnSkipProduction.Dispatch(new SkipProductionInfo("Agro field",ObjectTypeID.ToString(),CurrentGrowingPlant,hardCost));
            jPlayerProfile.PlayerResources.BuyHardCurrency(hardCost);
            GrowingTimeLeft = 0;
            RefreshTimerTimeout();
		}
		#endregion Skip growing methods

		#region Fertilizer methods
		/// <summary>
		/// Allowed once per plant: IsFertilized blocks a second call, and a finished plant is also
		/// refused.
		/// </summary>
		public void FertilizeGrowingTimer()
        {
		    if (IsFertilized)
		    {
			    return;
		    }

            if (GrowingTimeLeft <= 0)
            {
                return;
            }

            SendFertilizingToServer();
        }

	    /// <summary>
	    /// Halves the remaining time (80 s becomes 40 s), spends one FertilizerProductId unit, then
	    /// sets IsBoosted after the timer restart so IsFertilized turns true.
	    /// </summary>
	    private void SendFertilizingToServer()
	    {
	        jServerCommunicator.FertilizeAgriculturalGrowing(this.GameManager.CurrentUserCity.Id, GetMapIDString,
	            time => { });

	        var gtl = GrowingTimeLeft * 0.5f;

            jPlayerProfile.PlayerResources.RemoveProduct(FertilizerProductId, 1);
            GrowingTimeLeft = gtl;
            RefreshTimerTimeout();
	        CurrentGrowingPlant.IsBoosted = true;
        }
		#endregion Fertilizer methods
    }
}
