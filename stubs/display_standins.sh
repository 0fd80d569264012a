#!/usr/bin/env bash
# Starts what the display flows talk to, each only if its port is free: the HTTP display device
# (display_device.py on 127.0.0.1:18080, keeping what it gets in $TMPDIR/qrdisplay/device) and
# mosquitto on 127.0.0.1:1883 with a password file (user "display", password "display-pass").
# It also gives each shipped background and overlay under the Windows-style name libgdiplus
# receives ("net48\Resources\x.png" beside the output folder), see NOTES.
# Usage: display_standins.sh OUTPUT_FOLDER
set -euo pipefail
stubs="$(cd "$(dirname "$0")" && pwd)"
out="$(cd "$1" && pwd)"
(cd "$out" && find Resources -type f -name '*.png') | while read -r f; do
  ln -sfn "$out/$f" "$(dirname "$out")/$(basename "$out")\\${f//\//\\}"
done
run="${TMPDIR:-/tmp}/qrdisplay"
mkdir -p "$run/device"
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
if ! listening 18080; then
  nohup python3 "$stubs/display_device.py" 18080 "$run/device" >"$run/device.log" 2>&1 &
fi
if ! listening 1883; then
  rm -f "$run/passwd"
  mosquitto_passwd -b -c "$run/passwd" display display-pass
  chmod 644 "$run/passwd"
  printf 'listener 1883 127.0.0.1\nallow_anonymous false\npassword_file %s\n' "$run/passwd" >"$run/mosquitto.conf"
  mosquitto -c "$run/mosquitto.conf" -d
fi
for port in 18080 1883; do
  for _ in $(seq 50); do listening $port && break; sleep 0.1; done
done
