// Stand-in for the handheld's system state (Microsoft.WindowsMobile.Status): the stand-in modem
// in stubs/AwcPhoneExt.c is always present.
namespace Microsoft.WindowsMobile.Status {
	public static class SystemState {
		public static bool PhoneRadioPresent { get { return true; } }
	}
}
