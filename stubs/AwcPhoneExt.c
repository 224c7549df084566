/* Stand-in for the handheld's modem library AwcPhoneExt.dll (built as libAwcPhoneExt.so): the
   entry points that CalvenexPhoneExt calls. The modem type comes from the environment variable
   MODEM_TYPE (a MODEMTYPE name, PXS8 when unset); mode, power and bands live in this process. */
#include <stdlib.h>
#include <string.h>

typedef struct {
	unsigned int cbSize;
	unsigned int dwParams;
	char szManufacturer[128];
	char szModel[128];
	char szRevision[128];
	char szSerialNumber[128];
} RILEQUIPMENTINFOW;

static const char *modemNames[] = { "NONE", "HC25", "HC28", "EU3", "PH8", "PXS8", "PVS8", "EHS5", "AHS3" };
enum { MODEM_HC25 = 1, MODEM_PXS8 = 5 };
enum { MODE_AUTO = 0, MODE_CDMA = 1, MODE_GSM = 2 };
#define HC25_BANDS 0x7Fu   /* GSM 850/900/1800/1900, WCDMA 850/1900/2100 */
#define ALL_BANDS 0xDFFu   /* every GSM, WCDMA and CDMA band */

static int context;
static unsigned int globalMode = MODE_GSM;
static unsigned int powerState = 1;
static unsigned int bands = 0;

void *AwcPhoneExtInit(void) { return &context; }

int AwcPhoneExtDeinit(void *handle) { return handle == &context; }

int GetModemType(void) {
	const char *name = getenv("MODEM_TYPE");
	int i;
	if (name == NULL) return MODEM_PXS8;
	for (i = 0; i < (int)(sizeof(modemNames) / sizeof(modemNames[0])); i++) {
		if (strcmp(name, modemNames[i]) == 0) return i;
	}
	return 0;
}

unsigned int GetGlobalMode(void) { return globalMode; }

int SetGlobalMode(unsigned int mode) {
	if (mode > MODE_GSM) return 0;
	globalMode = mode;
	return 1;
}

/* Activation needs the modem on the CDMA network. */
int ActivateVerizonPhone(void) { return globalMode == MODE_CDMA; }

/* The serial number is an IMEI: a 14-digit body and its Luhn check digit. */
int GetEquipmentInfo(RILEQUIPMENTINFOW *info) {
	const char *body = "35693803564380";
	int i, sum = 0;
	strcpy(info->szManufacturer, "Stand-in modem");
	strcpy(info->szModel, modemNames[GetModemType()]);
	strcpy(info->szRevision, "1.0");
	for (i = 0; i < 14; i++) {
		int d = body[i] - '0';
		if (i % 2 == 1) { d *= 2; if (d > 9) d -= 9; }
		sum += d;
	}
	strcpy(info->szSerialNumber, body);
	info->szSerialNumber[14] = (char)('0' + (10 - sum % 10) % 10);
	info->szSerialNumber[15] = '\0';
	info->dwParams = 0xF;
	return 1;
}

unsigned int GetPhonePowerState(void) { return powerState; }

int SetPhonePowerState(unsigned int state) {
	if (state > 1) return 0;
	powerState = state;
	return 1;
}

int WaitForRadioReady(void) { return powerState == 1; }

static unsigned int SupportedBands(void) {
	return GetModemType() == MODEM_HC25 ? HC25_BANDS : ALL_BANDS;
}

/* Keeps the requested bands that this modem type has; none of them is a failure. */
int SetBands(unsigned int requested) {
	if ((requested & SupportedBands()) == 0) return 0;
	bands = requested & SupportedBands();
	return 1;
}

unsigned int GetCurrentBands(void) { return bands == 0 ? SupportedBands() : bands; }
