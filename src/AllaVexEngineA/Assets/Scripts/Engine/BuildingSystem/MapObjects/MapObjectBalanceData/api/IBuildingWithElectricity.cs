
/// <summary>
/// Declares a settable energy flag and an [Inject]-marked electricity-change signal property.
/// </summary>
public interface IBuildingWithElectricity
{
    bool IsEnabledEnergy
    {
        get;
        set;
    }

    [Inject]
    SignalOnBuildingElectricityChanged jSignalOnBuildingElectricityChanged
    {
        get;
        set;
    }
}
