using UnityEngine;

public class DeviceSize
{
    /// <summary>
    /// A phone is a screen whose diagonal is under 7 inches.
    /// </summary>
    public static bool isPhone()
    {
        double inches = System.Math.Sqrt((double)Screen.width * Screen.width + (double)Screen.height * Screen.height) / Screen.dpi;
        return inches < 7.0;
    }
}
