#!/usr/bin/env bash
# Builds the program and the stand-ins of stubs/, runs the program under Mono from a fresh working directory
# for each case, and checks what the stand-ins were told.
set -u
cd "$(dirname "$0")/.."
out=$PWD/build
dotnet build src/HwLcdEnhancementSysApp/HwLcdEnhancementSysApp -o "$out" -nologo -v q || exit 1
bash stubs/build.sh "$out" || exit 1
passed=0 failed=0
INTEL='PCI\VEN_8086&DEV_9A49&SUBSYS_380117AA' NVIDIA='PCI\VEN_10DE&DEV_1F95&SUBSYS_380117AA'
INI='[TEMPERATURE]\r\nCurrentTemperatureSlider=50\r\n[EYEPROTECT]\r\nIsEnableEyeProtect=1\r\nEyeProtectValue=40\r\n[BLUEPROTECT]\r\nCurrentBlueProtect=300\r\n[CIRCLE]\r\nR=1\r\nG=0.95\r\nB=0.8\r\n'

# check NAME ADAPTERS SETCOLOR_INI EXPECTED_CALLS: an empty SETCOLOR_INI writes no SetColor.ini
check() {
    local dir want got
    dir=$(mktemp -d)
    [ -n "$3" ] && printf "$3" > "$dir/C:\\ProgramData\\Comms\\HwLcdEnhancement\\SetColor.ini"
    want=$(printf 'RegisterCrashHandler(false, false, 1)\nStopLogger()\n%s\nexit 0' "$4")
    got=$(cd "$dir" && LCD_ADAPTERS=$2 LD_LIBRARY_PATH=$out mono "$out/HwLcdEnhancementSysApp.exe" 2>&1; echo "exit $?")
    if [ "$got" == "$want" ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; diff <(echo "$want") <(echo "$got"); fi
    rm -rf "$dir"
}

check "Intel, eye protection on" "*$INTEL" "$INI" $'EnterColorObject()\nSetTemperature(220, 255)\nSetColorAdjust(220, 255)\nExitColorObject()'
check "Intel, eye protection off" "*$INTEL" "${INI/IsEnableEyeProtect=1/IsEnableEyeProtect=0}" $'EnterColorObject()\nSetTemperature(220, 0)\nSetColorAdjust(220, 0)\nExitColorObject()'
check "NVIDIA" "*$NVIDIA" "$INI" $'EnterColorObject()\nSetTemperatureForNvidia(1, 0.95, 0.8, 40, 0.3)\nExitColorObject()\nEnterColorObject()\nExitColorObject()'
check "NVIDIA, a key empty" "*$NVIDIA" "${INI/CurrentBlueProtect=300/CurrentBlueProtect=}" $'EnterColorObject()\nExitColorObject()'
check "NVIDIA and Intel, Intel primary" "$NVIDIA;*$INTEL" "$INI" $'EnterColorObject()\nSetTemperature(220, 255)\nSetColorAdjust(220, 255)\nExitColorObject()'
check "another vendor" '*PCI\VEN_1002&DEV_1638' "$INI" $'EnterColorObject()\nExitColorObject()'
check "no SetColor.ini" "*$NVIDIA" "" $'EnterColorObject()\nExitColorObject()'
check "Intel, slider not a number" "*$INTEL" "${INI/=50/=fifty}" $'EnterColorObject()\nExitColorObject()'

echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
