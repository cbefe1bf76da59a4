/*
 * Turns its GameObject off at start unless DeviceInfo.strength lies within the inclusive range
 * from minDeviceStrength to maxDeviceStrength. When usePlatformSpecificOverride is set, the
 * override bounds replace both.
 */
using UnityEngine;

public class ObjectPerformanceToggle : MonoBehaviour
{
    public DeviceInfo.StrengthType minDeviceStrength;
    public DeviceInfo.StrengthType maxDeviceStrength = DeviceInfo.StrengthType.fast;

    [SerializeField]
    bool usePlatformSpecificOverride;
    public DeviceInfo.StrengthType minOverrideDeviceStrength = DeviceInfo.StrengthType.fast;
    public DeviceInfo.StrengthType maxOverrideDeviceStrength = DeviceInfo.StrengthType.fast;

    private void Start()
    {
        if(usePlatformSpecificOverride)
        {
            minDeviceStrength = minOverrideDeviceStrength;
            maxDeviceStrength = maxOverrideDeviceStrength;
        }

        // Both checks compare enum order, so with the override defaults of fast and fast only a
        // device rated exactly fast keeps the object.
        if(minDeviceStrength > DeviceInfo.strength)
        {
            gameObject.SetActive(false);
        }

        if(maxDeviceStrength < DeviceInfo.strength)
        {
            gameObject.SetActive(false);
        }
    }

}
