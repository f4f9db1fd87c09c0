/*
 * Defines the cinema map building, which needs a road, reports a fixed Cinema type, clones itself
 * through the binder and adds an ad marker to its attention data.
 */
using Assets.Scripts.Engine.ExternalServices.Model.api;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.AdControl;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.Utilities;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl.AdControl
{
	public class CinemaMapObject : MapBuilding, ICinemaBuilding
	{
		[Inject]
		public IAdsWrapper jAdsWrapper { set; get; }
		public override MapObjectintTypes MapObjectType
		{
			// The setter ignores any value, so the type always reads Cinema.
			set { }
			get { return MapObjectintTypes.Cinema; }
		}

		public override bool IsNeedRoad { get { return true; } }

		public override object Clone()
		{
			var cell = this.Binder.GetInstance<ICinemaBuilding>();
			CopyMembersTo(cell);
			return cell;
		}

		/// <summary>
		/// result must be a CinemaMapObject, since the direct cast throws otherwise; no
		/// cinema-specific members are copied.
		/// </summary>
		protected override void CopyMembersTo(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObject result)
		{
			base.CopyMembersTo((CinemaMapObject)result);
		}

		/// <summary>
		/// Runs the base checks first, then sets the CinemaAd flag only when a video ad is ready
		/// and the tutorial is finished; otherwise the data keeps just what the base added.
		/// </summary>
		protected override void AddTroubles(AttentionData data)
		{
			base.AddTroubles (data);
			if (jAdsWrapper.IsVideoAdAvailable)
			{
				if (jHardTutorial.IsTutorialCompleted)
				{
					FlagsHelper.Set(ref data.AttentionType, AttentionsTypes.CinemaAd);
				}
			}
		}
	}
}
