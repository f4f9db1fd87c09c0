/*
 * Holds the how-to help boxes assigned in the inspector and exposes one public method per box that
 * shows it. OnHowToShowed first dispatches the how-to animation ended signal and only then hides
 * the boxes, so listeners run while the shown box is still visible.
 */
using Assets.LanraRa.UI.Core.Views;
using AllaVex.GameLogic.StartApplicationSequence.Tutorial;
using strange.extensions.mediation.impl;
using UnityEngine;

public class HowToController : View {

    [SerializeField] private UIPanelView _harvestTheFieldsHelpBox;
    [SerializeField] private UIPanelView _sowTheFieldsHelpBox;
    [SerializeField] private UIPanelView _ironProductionHelpBox;
    [SerializeField] private UIPanelView _breadProductionHelpBox;
    [SerializeField] private UIPanelView _studyWorkersHelpBox;
    [SerializeField] private UIPanelView _howToRoadHelpBox;
    [SerializeField] private UIPanelView _howToElectricityHelpBox;
	[SerializeField] private UIPanelView _howToBoostProductionHelpBox;

    [Inject]
    public SignalTutorialHowToAnimationEnded jSignalTutorialHowToAnimationEnded { get; set; }

    public void ShowHowToHarvestCrops()
    {
        _harvestTheFieldsHelpBox.Show();
    }

    public void ShowHowToPlantCrops()
    {
        _sowTheFieldsHelpBox.Show();
    }

    public void ShowHowToProduceIron()
    {
        _ironProductionHelpBox.Show();
    }

    public void ShowHowToProduceBread()
    {
        _breadProductionHelpBox.Show();
    }

    public void ShowHowToStudyWorkers()
    {
        _studyWorkersHelpBox.Show();
    }

    public void ShowHowToRoad()
    {
        _howToRoadHelpBox.Show();
    }
	
	public void ShowHowToBoostProduction()
	{
		_howToBoostProductionHelpBox.Show();
	}

    public void ShowHowToElectricity()
    {
        _howToElectricityHelpBox.Show();
    }

    /// <summary>
    /// Hides every box regardless of which one was shown, so it can close whatever a Show method
    /// opened.
    /// </summary>
    public void OnHowToShowed()
    {
        jSignalTutorialHowToAnimationEnded.Dispatch();
        _harvestTheFieldsHelpBox.Hide();
        _sowTheFieldsHelpBox.Hide();
        _ironProductionHelpBox.Hide();
        _breadProductionHelpBox.Hide();
        _howToRoadHelpBox.Hide();
		_howToBoostProductionHelpBox.Hide();
        _howToElectricityHelpBox.Hide(); 
		// The study-workers box is the only one checked for null, so it alone may be left
		// unassigned; the other seven are hidden without a check.
		if (_studyWorkersHelpBox != null)
			_studyWorkersHelpBox.Hide();
    }
}
