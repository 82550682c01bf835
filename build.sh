#!/usr/bin/env bash
# build.sh build | test | run
#   build  restore and build stubs/*, src and tests
#   test   build, then run the xunit tests under Mono and Xvfb
#   run    build, start the stand-ins under stubs/ on 127.0.0.1, then the program under Mono
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
export DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_SKIP_FIRST_TIME_EXPERIENCE=1

exe=src/bin/Debug/银狐库存管理.exe

build() {
    mkdir -p stubs/Native/bin
    for c in stubs/Native/*.c; do gcc -shared -fPIC -O2 -o "stubs/Native/bin/lib$(basename "$c" .c).so" "$c"; done
    for proj in stubs/*/*.csproj; do
        [ -e "$proj" ] || continue
        dotnet build "$proj" -nologo -v q -clp:NoSummary
    done
    dotnet build src/Program.csproj -nologo -v q -clp:NoSummary
    dotnet build tests/Tests.csproj -nologo -v q -clp:NoSummary
}

# Labels printed through System.Drawing go to the cups-pdf queue "PDF" (files in ~/PDF) when
# printer-driver-cups-pdf is installed: start cupsd and add the queue if need be, and make it the default (PRINTER).
pdf_printer() {
    [ -x /usr/lib/cups/backend/cups-pdf ] || return 0
    lpstat -r 2>/dev/null | grep -q 'is running' || cupsd || return 0
    lpstat -v PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd || return 0
    export PRINTER=PDF
}

# Without a sound card the scan sounds play to the ALSA null device of stubs/Alsa.
[ -e /dev/snd ] || export ALSA_CONFIG_PATH="$root/stubs/Alsa/asound.conf"

under_x() {
    if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a "$@"; fi
}

run_tests() {
    build
    pdf_printer
    # The program's user settings (user.config) go under XDG_DATA_HOME: a folder of this run's own, so that no earlier
    # run, nor another at the same time, shares them.
    export XDG_DATA_HOME="$root/tests/bin/Debug/data-home"
    rm -rf "$XDG_DATA_HOME"
    under_x mono tests/bin/Debug/xunit.console.exe tests/bin/Debug/Tests.dll -noshadow -parallel none
}

run_program() {
    build
    pids=()
    trap 'for p in "${pids[@]}"; do kill "$p" 2>/dev/null || true; done' EXIT
    state="$root/.run"
    mkdir -p "$state"
    port="${SERVER_PORT:-18080}"
    pport="${PLATFORMS_PORT:-18081}"
    # The shopping platforms' stand-in; the backend serves the settings that point the program at it.
    mono stubs/Platforms/bin/Debug/Platforms.exe --settings "$pport" > "$state/settings.json"
    # SF's address (SFApiUrl) is a system setting too, served by the couriers' stand-in.
    sed -i "1s#{#{ \"SFApiUrl\": \"http://127.0.0.1:${COURIERS_PORT:-18090}/bsp-oisp/sfexpressService\",#" "$state/settings.json"
    mono stubs/Platforms/bin/Debug/Platforms.exe "$pport" "$state/platforms" ${PLATFORMS_SEED:+"$PLATFORMS_SEED"} &
    pids+=($!)
    if [ -f stubs/Server/bin/Debug/Server.exe ]; then
        mono stubs/Server/bin/Debug/Server.exe "$port" "$state/server" "$state/settings.json" ${SERVER_SEED:+"$SERVER_SEED"} &
        pids+=($!)
    fi
    # The print components and the Yunda print service, on their fixed ports.
    mono stubs/PrintHost/bin/Debug/PrintHost.exe "$state/printed" &
    pids+=($!)
    couriers="${COURIERS_PORT:-18090}"
    mono stubs/Couriers/bin/Debug/Couriers.exe "$couriers" "$state/couriers" &
    pids+=($!)
    # The program reads its backend address from its .config beside the exe.
    sed -i "s#<value>[^<]*do.aspx</value>#<value>http://127.0.0.1:$port/do.aspx</value>#" "$exe.config"
    sed -i "s#value=\"[^\"]*/jd/hufu_out.aspx\"#value=\"http://127.0.0.1:$pport/jd/hufu_out.aspx\"#" "$exe.config"
    # The couriers' addresses are settings there too: keep each path, point its host at the stand-in.
    for name in YTOServerUrl YTOCancelServerUrl YTOTransferCenterUrl ZTOServerUrl ZTOMarkUrl STOServerUrl \
        YundaServerUrl TTKDServerUrl HTKYServerUrl KYSYServerUrl 银狐库存管理_UCExpressService_OrderInfService; do
        sed -i "/<setting name=\"$name\"/{n;s#<value>https\?://[^/<]*#<value>http://127.0.0.1:$couriers#}" "$exe.config"
    done
    pdf_printer
    cd "$(dirname "$exe")"
    # The program restarts itself (切换用户登录, 系统重建): Mono starts it anew by its full path as the first one ends.
    # Wait for the last one before the stand-ins (and xvfb-run's display) stop.
    MONO_IOMAP=all under_x sh -c 'mono "$1"; while pgrep -f "mono $(pwd -P)/$1\$" >/dev/null; do sleep 1; done' sh "$(basename "$exe")"
}

case "${1:-}" in
    build) build ;;
    test) run_tests ;;
    run) run_program ;;
    *) echo "usage: $0 build|test|run" >&2; exit 2 ;;
esac
