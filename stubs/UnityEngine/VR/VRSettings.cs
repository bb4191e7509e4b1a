// Stand-in for UnityEngine.VR.VRSettings and VRDevice (Unity 5.4): a device loads by name and VR turns on only while a
// headset is present (none unless the start says so).
namespace UnityEngine.VR
{
	public static class VRSettings
	{
		static bool s_enabled;

		static VRSettings()
		{
			PlayerLoop.Resetting += () => { s_enabled = false; loadedDeviceName = ""; };
		}

		public static string loadedDeviceName { get; private set; } = "";

		public static bool enabled
		{
			get { return s_enabled; }
			set { s_enabled = value && VRDevice.isPresent && loadedDeviceName != ""; }
		}

		public static void LoadDeviceByName(string deviceName)
		{
			loadedDeviceName = deviceName == "None" || deviceName == null ? "" : deviceName;
			if (loadedDeviceName == "")
				s_enabled = false;
		}
	}

	public static class VRDevice
	{
		static VRDevice()
		{
			PlayerLoop.Resetting += () => isPresent = false;
		}

		public static bool isPresent { get; set; }
	}
}
