#!/bin/bash
# Starts DiverPocket against the device stand-ins (build first: dotnet build DiverPocket.slnx).
#
#   bash run.sh [device data file ...]
#
# The first data file is the Diver on the cable (port COM5); without one,
# stubs/Device/examples/mini-diver.txt is used. The script seeds Mono's emulated registry so the
# handheld's HKLM\Drivers\Active keys name COM5 as the USB cable adapter (PDA.GetPortNumber) and
# COM6 as the radio dongle card (WirelessPort.GetPortNumber), starts socat + the device stand-in
# on DIVERPOCKET_PORTS/COM5 and the dongle stand-in on COM6 (radio password empty, two Divers
# behind it: RADIO_DIVERS, default stubs/Device/examples/mini-diver.txt and td-diver.txt), runs
# the program under xvfb-run (with the openbox window manager) unless DISPLAY is set, and stops
# the stand-ins when the program exits.
#
# Environment: DIVERPOCKET_PORTS (default /tmp/diverpocket-ports) is the folder of the port links
# the serial-port replacement (stubs/Serial/SerialPort.cs) opens; MONO_REGISTRY_PATH (default
# /tmp/diverpocket-registry) is the emulated registry. The stand-in's log is PORTS/COMn.log.
set -e
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
APPDIR="$ROOT/DiverPocket/bin/Debug/net48"
STANDIN="$ROOT/stubs/Device/bin/Debug/net48/DeviceStandIn.exe"
export DIVERPOCKET_PORTS="${DIVERPOCKET_PORTS:-/tmp/diverpocket-ports}"
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-/tmp/diverpocket-registry}"

[ -n "$DISPLAY" ] || command -v openbox >/dev/null || { echo "run.sh: openbox is missing: apt-get install -y openbox" >&2; exit 1; }
for f in "$APPDIR/DiverPocket.exe" "$STANDIN"; do
    [ -f "$f" ] || { echo "run.sh: $f is missing; build first: dotnet build DiverPocket.slnx" >&2; exit 1; }
done

FILES=()
for f in "$@"; do
    [ -f "$f" ] || { echo "run.sh: no data file $f" >&2; exit 1; }
    FILES+=("$(cd "$(dirname "$f")" && pwd)/$(basename "$f")")
done
[ ${#FILES[@]} -gt 0 ] || FILES=("$ROOT/stubs/Device/examples/mini-diver.txt")

# One Drivers\Active entry: the subkey NN with the port name and the driver key the program
# looks for.
seed_port() {
    local dir="$MONO_REGISTRY_PATH/LocalMachine/drivers/active/$1"
    mkdir -p "$dir"
    cat > "$dir/values.xml" <<EOF
<values>
<value name="Name"
type="string">$2</value>
<value name="Key"
type="string">$3</value>
</values>
EOF
}
rm -rf "$MONO_REGISTRY_PATH/LocalMachine/drivers/active"
seed_port 05 "COM5:" 'Drivers\USB\FTDI_DEVICE'
seed_port 06 "COM6:" 'Drivers\PCMCIA\Fennovik_Water_Services-Diver-DXD-41A1'

mkdir -p "$DIVERPOCKET_PORTS"
PIDS=()
stop_devices() {
    for pid in "${PIDS[@]}"; do
        kill "$pid" 2>/dev/null || true
    done
    for pid in "${PIDS[@]}"; do
        wait "$pid" 2>/dev/null || true
    done
}
trap stop_devices EXIT

# start_device PORT MODE DATAFILE...: socat links PORTS/PORT to a pseudo-terminal and joins it
# to the stand-in's standard input and output.
start_device() {
    local port="$1"; shift
    local link="$DIVERPOCKET_PORTS/$port"
    rm -f "$link"
    socat pty,link="$link",raw,echo=0 EXEC:"mono $STANDIN $*" 2>"$link.log" &
    PIDS+=($!)
    for _ in $(seq 50); do
        [ -e "$link" ] && return 0
        sleep 0.1
    done
    echo "run.sh: the stand-in on $port did not start (see $link.log)" >&2
    exit 1
}
start_device COM5 diver "${FILES[0]}"
# The radio dongle and the Divers behind it (data files without spaces in their paths).
RADIO_DIVERS="${RADIO_DIVERS:-$ROOT/stubs/Device/examples/mini-diver.txt $ROOT/stubs/Device/examples/td-diver.txt}"
start_device COM6 dongle $RADIO_DIVERS

cd "$APPDIR"
if [ -n "$DISPLAY" ]; then
    MONO_IOMAP=all mono DiverPocket.exe
else
    # Xvfb has no window manager: openbox gives the forms their title bars and stops with the
    # program.
    MONO_IOMAP=all xvfb-run -a -s "-screen 0 800x600x24" bash -c 'openbox >/dev/null 2>&1 & WM=$!; mono DiverPocket.exe; RC=$?; kill $WM; exit $RC'
fi
