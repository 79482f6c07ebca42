#!/bin/bash
# Runs Setup as a user does: the built exe under Mono with stubs/ on PATH, its dialogs answered with
# xdotool, each case with its own HOME, WINEPREFIX and TMPDIR. Needs an X display (xvfb-run -a).
cd "$(dirname "$0")/.." && dotnet build src -v q -nologo >/dev/null || exit 1
export PATH=$PWD/stubs:$PATH WINEDEBUG=-all
exe=$PWD/src/bin/Debug/net48/TalviRa3DSimsSetup.exe
K='HKCU\Software\Microsoft\Windows\CurrentVersion\Uninstall\TalviRa3DSims'
passed=0 failed=0 T=$(mktemp -d)
fresh() {
  export HOME=$(mktemp -d -p "$T"); export WINEPREFIX=$HOME/wine TMPDIR=$HOME/tmp; mkdir "$TMPDIR"
  U=$WINEPREFIX/drive_c/users/$(id -un); D=$U/AppData/Local/Programs/TalviRa3DSims
  L=("$U/Desktop/TalviRa 3D Sims.lnk" "$U/AppData/Roaming/Microsoft/Windows/Start Menu/Programs/TalviRa 3D Sims.lnk")
}
setup() { timeout 120 mono "$exe" "$@" & pid=$!; }
answer() {  # presses a key in Setup's dialog, then waits for that dialog to close
  local w; w=$(timeout 60 xdotool search --sync --onlyvisible --name "TalviRa 3D Sims Setup") || return
  xdotool windowfocus --sync $w key $1; while xdotool getwindowname $w >/dev/null 2>&1; do sleep .2; done
}
ends() { wait $pid; rc=$?; }
installed() { [ -f "$D/index.html" ] && [ -f "${L[0]}" ] && [ -f "${L[1]}" ] && wine reg query "$K" /v UninstallString >/dev/null; }
check() {
  if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1 (exit $rc)"; fi
}

fresh; setup; answer Return; ends
check "OK at the dialog installs" '[ $rc = 0 ] && installed'

fresh; setup; answer Escape; ends
check "Cancel installs nothing" '[ $rc = 1 ] && [ ! -e "$TMPDIR/TalviRa3DSimsSetup" ] && [ ! -e "$WINEPREFIX" ]'

fresh; mkdir "$TMPDIR/TalviRa3DSimsSetup"; touch "$TMPDIR/TalviRa3DSimsSetup/leftover"; setup /quiet; ends
check "/quiet installs with no dialog" '[ $rc = 0 ] && installed && [ ! -e "$TMPDIR/TalviRa3DSimsSetup/leftover" ]'

fresh; mkdir -p "${D%/*}"; touch "$D"; setup; answer Return; answer Return; box=$?; ends
check "a failed step shows the error box and exits 2" '[ $box = 0 ] && [ $rc = 2 ]'

fresh; mkdir -p "${D%/*}"; touch "$D"; setup /quiet; ends
check "/quiet: a failed step exits 2 with no dialog" '[ $rc = 2 ]'

fresh; setup /quiet; ends; wine uninstaller --remove TalviRa3DSims; wineserver -w
check "removal from the list of apps" '[ ! -e "$D" ] && [ ! -e "${L[0]}" ] && [ ! -e "${L[1]}" ] && ! wine reg query "$K" >/dev/null 2>&1'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
