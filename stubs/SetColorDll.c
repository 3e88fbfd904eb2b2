/* Stand-in for SetColorDll.dll, the maker's driver of the GPU's colour: prints each call with its arguments and answers success. */
#include <stdio.h>

#define CALL(...) (printf(__VA_ARGS__), printf("\n"), fflush(stdout))

void EnterColorObject(void) { CALL("EnterColorObject()"); }

void ExitColorObject(void) { CALL("ExitColorObject()"); }

void StopLogger(void) { CALL("StopLogger()"); }

int SetColorAdjust(unsigned int uColorTemp, unsigned int uColorBlue)
{
    CALL("SetColorAdjust(%u, %u)", uColorTemp, uColorBlue);
    return 0;
}

int SetTemperature(unsigned int uColorTemp, unsigned int uColorBlue)
{
    CALL("SetTemperature(%u, %u)", uColorTemp, uColorBlue);
    return 0;
}

int SetTemperatureForNvidia(float r, float g, float b, unsigned int eyeProtectValue, double currentBlueProtect)
{
    CALL("SetTemperatureForNvidia(%g, %g, %g, %u, %g)", r, g, b, eyeProtectValue, currentBlueProtect);
    return 0;
}
