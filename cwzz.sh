#!/usr/bin/env bash
# The customer ledger summary: bash cwzz.sh install | test | start
set -euo pipefail
cd "$(dirname "$0")"
screen=(-a -s "-screen 0 1280x1024x24")

# The printer: CUPS with Debian's cups-pdf queue as the default, so a printed job lands as a PDF in ~/PDF.
printer() {
    pgrep -x cupsd >/dev/null || cupsd
    for i in $(seq 20); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.5; done
    lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -v cups-pdf:/ -E -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
    lpoptions -d PDF >/dev/null
}

case "${1:-}" in
install)
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel xvfb xauth openbox fonts-wqy-zenhei cups printer-driver-cups-pdf
    ;;
test)
    dotnet build tests/Tests.csproj -nologo -v q
    printer
    runner="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
    log=$(mktemp)
    set +e
    xvfb-run "${screen[@]}" bash -c "openbox & sleep 1; mono '$runner' tests/bin/Debug/net48/Cwzz.Tests.dll -noshadow -parallel none" 2>&1 | tee "$log"
    rc=${PIPESTATUS[0]}
    sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | {
        read -r total errors failed skipped && echo "tests: $((total - errors - failed - skipped)) passed, $((errors + failed)) failed"
    }
    exit "$rc"
    ;;
start)
    dotnet build src/Cwzz.csproj -nologo -v q
    dotnet build stubs/AppServer/AppServer.csproj -nologo -v q
    printer
    mono stubs/AppServer/bin/Debug/net48/AppServer.exe &
    server=$!
    trap "kill $server" EXIT
    if [ -n "${DISPLAY:-}" ]; then
        mono src/bin/Debug/net48/Cwzz.exe
    else
        xvfb-run "${screen[@]}" bash -c "openbox & mono src/bin/Debug/net48/Cwzz.exe"
    fi
    ;;
*)
    echo "usage: bash cwzz.sh install | test | start" >&2
    exit 2
    ;;
esac
