/* Stand-in for HwDumpFile.dll, the maker's Windows crash-dump handler: prints the call and does nothing else. */
#include <stdio.h>

void RegisterCrashHandler(int isShowDumpWnd, int ifRestart, int langType)
{
    printf("RegisterCrashHandler(%s, %s, %d)\n", isShowDumpWnd ? "true" : "false", ifRestart ? "true" : "false", langType);
    fflush(stdout);
}
