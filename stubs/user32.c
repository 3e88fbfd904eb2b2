/* Stand-in for the display hardware behind user32's EnumDisplayDevices: reports the adapters listed in the
   environment variable LCD_ADAPTERS, their DeviceIDs separated by ';', the primary one marked with a leading '*'. */
#include <stdlib.h>
#include <string.h>

#define DISPLAY_DEVICE_PRIMARY_DEVICE 0x4

typedef struct {
    unsigned int cb;
    char DeviceName[32];
    char DeviceString[128];
    unsigned int StateFlags;
    char DeviceID[128];
    char DeviceKey[128];
} DISPLAY_DEVICE;

int EnumDisplayDevices(const char *lpDevice, unsigned int iDevNum, DISPLAY_DEVICE *lpDisplayDevice, unsigned int dwFlags)
{
    const char *adapter = getenv("LCD_ADAPTERS");
    size_t len;
    for (; adapter && iDevNum > 0; iDevNum--) {
        adapter = strchr(adapter, ';');
        if (adapter) adapter++;
    }
    if (!adapter || !*adapter) return 0;
    memset(lpDisplayDevice->DeviceID, 0, sizeof lpDisplayDevice->DeviceID);
    lpDisplayDevice->StateFlags = *adapter == '*' ? DISPLAY_DEVICE_PRIMARY_DEVICE : 0;
    if (*adapter == '*') adapter++;
    len = strcspn(adapter, ";");
    if (len >= sizeof lpDisplayDevice->DeviceID) len = sizeof lpDisplayDevice->DeviceID - 1;
    memcpy(lpDisplayDevice->DeviceID, adapter, len);
    return 1;
}
