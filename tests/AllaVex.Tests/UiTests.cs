using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPopup;
using Assets.Scripts.Engine.UI.Views.Popups;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.Engine.UI;
using UnityEngine;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using Xunit;

namespace AllaVex.Tests
{
	/// <summary>The UI: panels by type, popups and their answers, the canvas over the map.</summary>
	[Collection("GameServer")]
	public class UiTests
	{
		private readonly GameServerFixture _server;

		public UiTests(GameServerFixture server)
		{
			_server = server;
			_server.State.Reset();
			PlayerLoopHost.Reset();
		}

		private static T Get<T>() => AllaVexGameContext.InjectionBinder.GetInstance<T>();

		private static bool Start()
		{
			new GameObject("AllaVexGameRoot").AddComponent<AllaVexGameRoot>();
			var finished = false;
			Get<FinishApplicationInitSignal>().AddOnce(() => finished = true);
			return PlayerLoopHost.RunUntil(() => finished, 60);
		}

		private static PopupsManager Popups => (PopupsManager)Get<IPopupManager>();

		[Fact]
		public void TheUIManagerShowsAPanelByTypeKeepsItVisibleAndClosesTheTopAndAll()
		{
			Assert.True(Start());
			var ui = (UIManager)Get<IUIManager>();
			var allHidden = 0;
			ui.SignalOnAllPanelsHide.AddListener(() => allHidden++);

			ui.ShowPanel<ConfirmPopupView>();
			var confirm = UIManager.GetPanel<ConfirmPopupView>();
			Assert.True(confirm.Visible);
			Assert.Same(confirm, ui.GetVisiblePanel<ConfirmPopupView>());
			Assert.Equal("VisiblePanels", confirm.transform.parent.name);

			// not closed by a tap around it; the error popup lies over it; all close, the top one first
			Assert.Null(ui.HideTopAutoHidePanel());
			Popups.Show(new ErrorMessagePopupSettings("t", "m"));
			Assert.Same(Popups.Get<PopupView>(), ui.GetTopPanel());
			Assert.False(ui.IsAllPanelsClosed);

			ui.HideAllPanels();
			Assert.Empty(ui.VisiblePanels);
			Assert.False(confirm.Visible);
			Assert.Equal("HiddenPanels", confirm.transform.parent.name);
			Assert.True(ui.IsAllPanelsClosed);
			Assert.True(allHidden > 0);
		}

		[Fact]
		public void DroppedNanoGemsWaitForTheOpenPanelThenTheirPopupShowsAndAddsThem()
		{
			Assert.True(Start());
			var ui = (UIManager)Get<IUIManager>();
			var resources = Get<IPlayerProfile>().PlayerResources;
			var gems = resources.NanoGems;
			Get<IPopupManager>().Show(new ErrorMessagePopupSettings("t", "m"));

			Get<SignalOnNanoGemsDropped>().Dispatch(3);
			var popup = UIManager.GetPanel<NanoGemsPopupView>();
			Assert.False(popup.Visible);
			Assert.False(ui.IsAllPanelsClosed);

			Popups.Get<PopupView>().OnConfirmPressed();
			Assert.True(popup.Visible);
			Assert.True(PlayerLoopHost.RunUntil(() => !popup.Visible, 10));
			Assert.Equal(gems + 3, resources.NanoGems);
		}

		[Fact]
		public void APopupReturnsThePlayersAnswerToTheCallback()
		{
			Assert.True(Start());
			var popups = Popups;
			var answers = new List<PopupResult>();

			popups.Show(new ConfirmPopupSettings { Title = "Sell?", Message = "Sure?" }, answers.Add);
			var confirm = popups.Get<ConfirmPopupView>();
			Assert.True(confirm.Visible);
			confirm.OnConfirmClick();

			popups.Show(new ConfirmPopupSettings { Title = "Sell?", Message = "Sure?" }, answers.Add);
			confirm.OnCancelClick();

			Assert.Equal(new[] { PopupResult.Ok, PopupResult.Cancel }, answers);
			Assert.False(confirm.Visible);
		}

		[Fact]
		public void APopupTheSceneDoesNotHoldIsRefused()
		{
			Assert.True(Start());
			var error = Assert.ThrowsAny<Exception>(() => Get<IPopupManager>().Show(new RateUsPopupSettings()));
			Assert.Contains("not found", error.Message);
		}

		[Fact]
		public void TheCanvasOverTheMapHandsOutItsItemsAndTakesThemBack()
		{
			Assert.True(Start());
			var canvas = (WorldSpaceCanvas)Get<IWorldSpaceCanvas>();

			var attention = canvas.GetAttentionView();
			Assert.True(attention.gameObject.activeSelf);
			Assert.Contains(attention, canvas.Container.CurrentItems.OfType<BuildingStatesAttentionView>());
			canvas.RemoveBuildingStatesAttentionView(attention);
			Assert.False(attention.gameObject.activeSelf);
			Assert.Same(attention, canvas.GetAttentionView());

			var bar = canvas.GetConstractionProgressBar();
			canvas.RemoveConstractionProgressBar(bar);
			Assert.Same(bar, canvas.GetConstractionProgressBar());
		}
	}
}
