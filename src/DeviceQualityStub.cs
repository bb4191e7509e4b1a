/*
 * DeviceQuality with nothing added, so the base defaults and no-op hooks apply.
 */
using UnityEngine;

public class DeviceQualityStub : DeviceQuality
{
}
