/// <summary>
/// Rescales a value from minValue..maxValue to 0..1; for example, 5 in 0..10 gives 0.5.
/// </summary>
public static class MathUtilities
{
    public static float ConvertTo01Range(float currentValue ,float maxValue ,float minValue)
    {
        return (currentValue - minValue) / (maxValue - minValue);
    }

}
