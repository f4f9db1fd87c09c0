/*
 * Construction confirm panel view that exposes OK and Cancel as signals for its mediator and
 * remembers the map object under construction. OK notifies the tutorial with that object before
 * dispatching OnOkSignal, and Cancel is ignored until the hard tutorial is completed.
 */
using Assets.LanraRa.UI.Core.Views;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Views.ConstractConfirmPanel
{
	public class ConstractConfirmPanelView : UIPanelView
	{
        #region Injections

	    [Inject] public IHardTutorial jHardTutorial { get; set; }

	    [Inject] public SignalTutorialOnConfirmConstruct jSignalTutorialOnConfirmConstruct { get; set; }

	    #endregion

        public UIPanelView OverlayGameObject;   
		public Button BuildButton;

	    public MapObjectView ObjectView;

	    public readonly Signal OnOkSignal = new Signal(); 
		public readonly Signal OnCancelSignal = new Signal();

		public void SetTarget(MapObjectView target)
		{
		    ObjectView = target;
		}

		/// <summary>
		/// isWorld is not read here; the method only calls the base Show.
		/// </summary>
		public virtual void Show(bool isWorld)
		{
			base.Show();
		}
	    
        public void OnOkButtonClick()
	    {
	        jSignalTutorialOnConfirmConstruct.Dispatch(ObjectView);
            OnOkSignal.Dispatch();
	    }

		public void OnCancelButtonClick()
		{
		    if (jHardTutorial.IsTutorialCompleted)
		    {
		        OnCancelSignal.Dispatch();
		    }
		}
	}
}
