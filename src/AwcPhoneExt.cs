/*
 * Wraps a native phone-extension library through P/Invoke, exposing modem type, network mode,
 * band, power, registration, equipment-info, AT-command and firmware-status calls as instance
 * methods. The constructor gets a context handle from the library's init call, and the finalizer
 * passes it back to the deinit call. The other imports take no handle, so an instance only has to
 * exist while they are used. Most public methods forward straight to one import. The mode change
 * and the activation can instead run on a worker thread and report to a form's UI thread through
 * an EventHandler whose sender is the boolean result.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using System.Windows.Forms;

namespace CellularDataSetup {

	// define a wrapper for the AwcPhoneExt unmanaged dll
	public class CalvenexPhoneExt {

		/// <summary>
		/// Every DllImport below loads its entry point from this library name.
		/// </summary>
		private const String AwcPhoneExtName = "AwcPhoneExt.dll";

		// define several enums and structures
		[Flags]
		public enum FREQUENCY_BANDS : uint
		{
			/// <summary>
			/// Each band is one bit, so a selection is an OR of members: GSM_850 | GSM_1900 gives
			/// 0x0000000C, and INVALID (zero) means no bit is set.
			/// </summary>
			INVALID = 0x00000000,
			GSM_900 = 0x00000001,
			GSM_1800 = 0x00000002,
			GSM_850 = 0x00000004,
			GSM_1900 = 0x00000008,
			WCDMA_2100 = 0x00000010,
			WCDMA_1900 = 0x00000020,
			WCDMA_850 = 0x00000040,
			WCDMA_900 = 0x00000080,
			WCDMA_800 = 0x00000100,
			CDMA_800 = 0x00000400,
			CDMA_1900 = 0x00000800
		};

		/// <summary>
		/// These values are plain, not flags; UNKNOWN has all 32 bits set, outside the range of the
		/// other members.
		/// </summary>
		public enum GLOBALMODE : uint
		{
			Auto = 0x00000000,
			CDMA = 0x00000001,
			GSM  = 0x00000002,
			UNKNOWN = 0xFFFFFFFF
		};

		[Flags]
		public enum RIL_PARAM_IE : uint
		{
			/// <summary>
			/// Flags naming which equipment-info fields are present or wanted; ALL is the OR of the
			/// four bits, 0x0000000F.
			/// </summary>
			MANUFACTURER = 0x00000001,
			MODEL = 0x00000002,
			REVISION = 0x00000004,
			SERIALNUMBER = 0x00000008,
			ALL = (MANUFACTURER | MODEL | REVISION | SERIALNUMBER)
		};

		public enum RIL_REGSTAT : uint {
			UNKNOWN = 0x00000000,
			UNREGISTERED   = 0x00000001,
			HOME  = 0x00000002,
			ATTEMPTING = 0x00000003,
			DENIED = 0x00000004,
			ROAMING = 0x00000005
		};

		public enum PHONE_POWER_STATE : uint {
			OFF = 0x00000000,
			ON = 0x00000001
		};

		public enum MODEMTYPE : int {
			/// <summary>
			/// NONE is zero, so a zero returned by the native call maps to NONE.
			/// </summary>
			NONE = 0,
			HC25 = 1,
			HC28 = 2,
			EU3 = 3,
			PH8 = 4,
			PXS8 = 5,
			PVS8 = 6,
			EHS5 = 7,
			AHS3 = 8
		};

		public enum GSM_2G3G_MODE : int
		{
			UNKNOWN = 0,
			AUTOMATIC = 1,
			GSM_ONLY = 2,
			UMTS_ONLY = 3
		};

		// Structure used to hold phone information
		[StructLayout(LayoutKind.Sequential)]
		public struct RILEQUIPMENTINFOW
		{
			/// <summary>
			/// Callers can leave cbSize unset, because GetEquipmentInfo fills it from the marshaled
			/// size of this struct before the native call.
			/// </summary>
			public uint cbSize;
			public RIL_PARAM_IE dwParams;

			/// <summary>
			/// Each string is marshaled as a fixed inline array of MAXLENGTH_EQUIPINFO characters,
			/// so the struct holds no pointers and a longer managed string is cut to fit, leaving
			/// room for the terminating null.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAXLENGTH_EQUIPINFO)]
			public String szManufacturer;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAXLENGTH_EQUIPINFO)]
			public String szModel;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAXLENGTH_EQUIPINFO)]
			public String szRevision;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAXLENGTH_EQUIPINFO)]
			public String szSerialNumber;
		};

		// define internal members
		private const int MAXLENGTH_EQUIPINFO = 128;
	
		/// <summary>
		/// Context returned by the native init; the constructor throws rather than keep a zero
		/// handle, and only the finalizer passes it back.
		/// </summary>
		private IntPtr handle = IntPtr.Zero;

		// define constructor/destructor
		public CalvenexPhoneExt() {

			handle = AwcPhoneExtInit();
			if (handle == IntPtr.Zero) {
				throw new Exception("Failed to initialize AwcPhoneExt.");
			}
		}

		/// <summary>
		/// If the constructor threw, the object is still finalized with handle at zero, so this
		/// check keeps zero from reaching the deinit call.
		/// </summary>
		~CalvenexPhoneExt() {
			if (handle != IntPtr.Zero) 
				AwcPhoneExtDeinit(handle);
		}

		// define PInvoke interfaces

		[DllImport(AwcPhoneExtName,SetLastError=true)]
		static extern IntPtr AwcPhoneExtInit();

		/// <summary>
		/// SetLastError=true lets Marshal.GetLastWin32Error read the native error code after a
		/// call; imports declared without it, such as GetMEID and the band functions, don't keep
		/// that code.
		/// </summary>
		[DllImport(AwcPhoneExtName, SetLastError = true)]
		static extern bool AwcPhoneExtDeinit(IntPtr context);

		/// <summary>
		/// The _I suffix separates each import from its public wrapper of the same name, and
		/// EntryPoint keeps the native export name.
		/// </summary>
		[DllImport(AwcPhoneExtName, EntryPoint = "GetModemType", SetLastError=true)]
		static extern MODEMTYPE GetModemType_I();

		[DllImport(AwcPhoneExtName, EntryPoint = "GetGlobalMode", SetLastError=true)]
		static extern GLOBALMODE GetGlobalMode_I();

		[DllImport(AwcPhoneExtName, EntryPoint = "SetGlobalMode", SetLastError=true)]
		static extern bool SetGlobalMode_I(GLOBALMODE mode);

		[DllImport(AwcPhoneExtName, EntryPoint = "ActivateVerizonPhone", SetLastError=true)]
		static extern bool ActivateVerizonPhone_I();

		[DllImport(AwcPhoneExtName, EntryPoint = "GetEquipmentInfo", SetLastError=true)]
		static extern bool GetEquipmentInfo_I(ref RILEQUIPMENTINFOW info);

		/// <summary>
		/// The native side writes into the StringBuilder's buffer, and the capacity set by the
		/// caller limits how many characters can come back.
		/// </summary>
		[DllImport(AwcPhoneExtName, EntryPoint = "GetMEID")]
		static extern int GetMEID_I(StringBuilder buf);

		[DllImport(AwcPhoneExtName, EntryPoint = "GetRegistrationStatus", SetLastError=true)]
		static extern bool GetRegistrationStatus_I(out RIL_REGSTAT stat);


		[DllImport(AwcPhoneExtName, EntryPoint = "GetPhonePowerState", SetLastError=true)]
		static extern PHONE_POWER_STATE GetPhonePowerState_I();

		[DllImport(AwcPhoneExtName, EntryPoint = "SetPhonePowerState", SetLastError=true)]
		static extern bool SetPhonePowerState_I(PHONE_POWER_STATE stat);

		
		[DllImport(AwcPhoneExtName, EntryPoint = "WaitForRadioReady", SetLastError=true)]
		static extern bool WaitForRadioReady_I();

		[DllImport(AwcPhoneExtName, EntryPoint = "WaitForRadioOff", SetLastError=true)]
		static extern bool WaitForRadioOff_I();

		/// <summary>
		/// response is filled in place; respsize goes in as the buffer capacity, and ref lets the
		/// native side write a new value back.
		/// </summary>
		[DllImport(AwcPhoneExtName, EntryPoint = "SendAtCommand", SetLastError=true)]
		static extern bool SendATCommand_I(
			String command,
			StringBuilder response,
			ref uint respsize);


		/// <summary>
		/// Fills all four values through pointers; the bools are marshaled as 4-byte Win32 BOOL by
		/// default.
		/// </summary>
		[DllImport(AwcPhoneExtName, EntryPoint = "GetFirmwareUpdateStatus")]
		static extern void GetFirmwareUpdateStatus_I(
			ref bool started,
			ref uint percent,
			ref bool complete,
			ref uint result);

		/// <summary>
		/// These four imports use their own names as entry points and are reached through the
		/// public band and 2G/3G wrappers at the end of the class.
		/// </summary>
		[DllImport(AwcPhoneExtName)]
		static extern bool SetBands(FREQUENCY_BANDS bands);

		[DllImport(AwcPhoneExtName)]
		static extern FREQUENCY_BANDS GetCurrentBands();

		[DllImport(AwcPhoneExtName)]
		static extern bool Set2G3GSetting(CalvenexPhoneExt.GSM_2G3G_MODE mode);

		[DllImport(AwcPhoneExtName)]
		static extern CalvenexPhoneExt.GSM_2G3G_MODE Get2G3GSetting();

		public  MODEMTYPE GetModemType() {
			return GetModemType_I();
		}

		public GLOBALMODE GetGlobalMode() {
			return GetGlobalMode_I();
		}
		
		public bool SetGlobalMode(GLOBALMODE mode) {
			return SetGlobalMode_I(mode);
		}
		
		public bool ActivateVerizonPhone() {
			return ActivateVerizonPhone_I();
		}

		// configure specific

		Thread ConfigThread = null;
		/// <summary>
		/// Inputs for the mode-change worker: StartConfigThread writes them before Start and
		/// ConfigThreadProc reads them, and each start call overwrites them.
		/// </summary>
		GLOBALMODE GlobalMode;
		Form Owner = null;
		EventHandler Callback = null;

		void ConfigThreadProc() {

			// call automated method
			bool retval;
			// Runs on the worker thread, so the form's thread isn't held during the native call.
			// Owner.Invoke then runs Callback on the form's UI thread and blocks the worker until
			// it returns. The handler gets retval boxed as its sender: (bool)sender tells whether
			// SetGlobalMode succeeded.
			retval = SetGlobalMode(GlobalMode);

			// invoke event on parent thread
			Owner.Invoke(Callback, new Object[]{retval, EventArgs.Empty});

		}

		// control method
		// this returns immediately; a separate thread will
		// call the internal functions and notify the parent
		// thread on completion

		public void StartConfigThread(Form owner, EventHandler deleCallback, GLOBALMODE globalmode) {
			
			// The fields are set before the thread starts so that the worker reads these values;
			// the method returns as soon as Start is called.
			Owner = owner;
			Callback = deleCallback;
			GlobalMode = globalmode;

			// kick off thread
			ConfigThread = new Thread(new ThreadStart(ConfigThreadProc));
			ConfigThread.Start();
		}


		// activate for Verizon CDMA devices
		Thread ActivateThread = null;
		/// <summary>
		/// These owner and callback fields are separate from the config path's, so a mode change
		/// and an activation started on the same object don't overwrite each other's targets.
		/// </summary>
		Form ActivateOwner = null;
		EventHandler ActivateCallback = null;

		private void ActivateThreadProc() {

			bool retval;
			retval = ActivateVerizonPhone();

			// Same hand-off as ConfigThreadProc: the activation result reaches ActivateCallback as
			// its sender, on the owner's UI thread.
			ActivateOwner.Invoke(ActivateCallback, new Object[]{retval, EventArgs.Empty});

		}

		/// <summary>
		/// Returns at once; the result arrives later only through callback.
		/// </summary>
		public void StartVerizonActivation(Form owner, EventHandler callback) {
			ActivateOwner = owner;
			ActivateCallback = callback;

			ActivateThread = new Thread(new ThreadStart(ActivateThreadProc));
			ActivateThread.Start();
		}

		public bool GetEquipmentInfo(ref RILEQUIPMENTINFOW info) {
			// cbSize must be set before the call; Marshal.SizeOf measures the unmanaged layout
			// (two uints plus four inline fixed-length string fields), not the managed object.
			info.cbSize = (uint)Marshal.SizeOf(info);
			return GetEquipmentInfo_I(ref info); 
		}

		public String GetMEID() {

			// Capacity 15 is the space offered to the native call for the MEID text.
			StringBuilder strbuffer = new StringBuilder(15);
			String strResult = null;

			Int32 nResult = GetMEID_I(strbuffer);

			// Only a native result of exactly 1 counts as success. Any other value gives the
			// literal "Not Supported", so callers always get text back, never null.
			if (nResult == 1) {
				strResult = strbuffer.ToString();
			} else {
				strResult = "Not Supported";
			}

			return strResult;
		}

		public bool GetRegistarationStatus(out RIL_REGSTAT stat) {
			return GetRegistrationStatus_I(out stat);
		}

		public PHONE_POWER_STATE GetPhonePowerState() {
			return GetPhonePowerState_I();
		}

		public bool SetPhonePowerState(PHONE_POWER_STATE stat) {
			return SetPhonePowerState_I(stat);
		}


		public bool WaitForRadioReady() {
			return WaitForRadioReady_I();
		}

		public bool WaitForRadioOff() {
			return WaitForRadioOff_I();
		}

		public bool SendAtCommand(String command, out String response) {

			// need a buffer
			const int MAXRESULTLEN = 256;
			// 256 is passed both as the StringBuilder capacity and, through resultlength, as the
			// size the native call may fill.
			StringBuilder buffer = new StringBuilder(MAXRESULTLEN);
			uint resultlength = MAXRESULTLEN;

			String buffer2 = buffer.ToString();


			bool result = SendATCommand_I(command, buffer, ref resultlength);
			if (result) {
				// ToString yields the characters up to the first null the native side wrote.
				response = buffer.ToString();
			} else {
				response = null;
			}

			// A failed native call returns false, with a null response.
			return result;
		}


		/// <summary>
		/// Reports progress only through the four ref arguments; the native call returns nothing
		/// and is declared without SetLastError.
		/// </summary>
		public void GetFirmwareUpdateStatus(
			ref bool updateStarted,
			ref uint updatePercent,
			ref bool updateComplete,
			ref uint updateResult) {

			GetFirmwareUpdateStatus_I(
				ref updateStarted,
				ref updatePercent,
				ref updateComplete,
				ref updateResult);

		}

		public bool SetFrequencyBands(FREQUENCY_BANDS bands) {
			return SetBands(bands);
		}

		/// <summary>
		/// Returns the enabled band bits: 0x00000011, for example, means GSM_900 and WCDMA_2100 are
		/// both set.
		/// </summary>
		public FREQUENCY_BANDS GetFrequenceBands() {
			return GetCurrentBands();
		}

		public bool SetGSM2G3GMode(GSM_2G3G_MODE mode) {
			return Set2G3GSetting(mode);
		}

		public GSM_2G3G_MODE GetGSM2G3GMode() {
			return Get2G3GSetting();
		}


	} // end CalvenexPhoneExt
} // end CellularDataSetup
