#!/usr/bin/env bash
# Builds UAC.exe, then runs it with mono in a fresh temp folder per case, as the launcher would.
# Needs a display (xvfb-run) and xdotool, which presses OK in each message box.
cd "$(dirname "$0")/.." && dotnet build src >/dev/null || exit 1
exe=$PWD/src/bin/Debug/net48/UAC.exe stub=$PWD/stubs/updater.sh
export MONO_IOMAP=all
pass=0 fail=0
check() { if eval "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi; }
setup() { cd "$(mktemp -d)"; echo old > MilaRenUpdater.exe; [ -n "$1" ] || cp "$stub" MilaRenUpdater.exe.upd; }
uac() { timeout 20 mono "$exe" "$@"; }
ok() { W=$(timeout 10 xdotool search --sync --onlyvisible --name '^OK$' | head -1); [ -n "$W" ] && sleep 0.5 && xdotool mousemove --window "$W" 5 5 click 1; }
replaced() { timeout 5 sh -c 'until [ -e updater-ran ]; do sleep 0.1; done' && [ ! -e MilaRenUpdater.exe.upd ] && cmp -s MilaRenUpdater.exe "$stub"; }

setup; uac
check "both files: replaced and started" replaced

setup no-upd; uac; sleep 1
check ".upd missing: nothing changes" '[ "$(cat MilaRenUpdater.exe)" = old ] && [ ! -e updater-ran ]'

setup; sleep 3 & launcher=$!
uac "/pid $launcher" & U=$!
ok; sleep 1
check "/pid N: waits while N runs" 'kill -0 $launcher && [ -e MilaRenUpdater.exe.upd ]'
wait $U; rc=$?
check "/pid N: ends after N exits, then replaces" '[ $rc = 0 ] && replaced'

setup; uac "/pid abc" & U=$!
ok && ok; boxes=$?; wait $U; rc=$?
check "/pid abc: two boxes, no wait, replaced" '[ $boxes$rc = 00 ] && replaced'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
