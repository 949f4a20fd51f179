#!/bin/bash
# Sets up the stand-in for the order server: packages, local CA + certificate, host names, server start.
# Run as root; safe to run again. Certificates, build output, log and pid live in /var/lib/zalrarex-stub.
set -euo pipefail
HERE=$(cd "$(dirname "$0")" && pwd)
STATE=/var/lib/zalrarex-stub
NAMES="www.photoarchive.example www.scanservice.example"
PROBE="https://www.scanservice.example/api/api/photos/GetCount?oid=100000&sZip=12345"

# 1. Packages (the apt step is skipped when all are installed).
PKGS="mono-complete xvfb xauth ca-certificates-mono openssl curl"
MISSING=$(for p in $PKGS; do dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q 'install ok installed' || echo "$p"; done)
if [ -n "$MISSING" ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get -o DPkg::Lock::Timeout=900 update
  apt-get -o DPkg::Lock::Timeout=900 install -y --no-install-recommends $MISSING
fi

# 2. Local CA (made once; a new one gets a new name, since Mono keeps the first CA of a name) and a server certificate for both names; the CA is trusted system-wide and by Mono.
mkdir -p "$STATE"
cd "$STATE"
if [ ! -f ca.crt ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=zalraRex stub CA $(date +%s)" \
    -keyout ca.key -out ca.crt -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign"
  rm -f server.crt
fi
if [ ! -f server.crt ]; then
  openssl req -newkey rsa:2048 -nodes -subj "/CN=www.photoarchive.example" -keyout server.key -out server.csr
  printf 'basicConstraints=CA:FALSE\nkeyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\nsubjectAltName=%s\n' \
    "$(echo $NAMES | sed 's/\([^ ]*\)/DNS:\1/g; s/ /,/g')" > server.ext
  openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 825 -extfile server.ext -out server.crt
fi
if ! cmp -s ca.crt /usr/local/share/ca-certificates/zalrarex-stub-ca.crt; then
  cp ca.crt /usr/local/share/ca-certificates/zalrarex-stub-ca.crt
  update-ca-certificates   # its mono-keystore hook (ca-certificates-mono) syncs Mono's store
fi

# 3. Both host names on 127.0.0.1, once.
for n in $NAMES; do
  awk -v n="$n" '$1 == "127.0.0.1" { for (i = 2; i <= NF; i++) if ($i == n) f = 1 } END { exit !f }' /etc/hosts ||
    echo "127.0.0.1 $n" >> /etc/hosts
done

# 4. Build and start the server unless one already answers.
if ! curl -sf --max-time 5 "$PROBE" >/dev/null; then
  dotnet publish "$HERE/server/Server.csproj" -c Release --nologo -v q --artifacts-path "$STATE/build" -o "$STATE/server"
  cd "$HERE/server"   # content root: the server reads data/ from here
  ASPNETCORE_URLS=https://127.0.0.1:443 \
  ASPNETCORE_Kestrel__Certificates__Default__Path="$STATE/server.crt" \
  ASPNETCORE_Kestrel__Certificates__Default__KeyPath="$STATE/server.key" \
    nohup dotnet "$STATE/server/Server.dll" > "$STATE/server.log" 2>&1 &
  echo $! > "$STATE/server.pid"
  for _ in $(seq 60); do curl -sf --max-time 2 "$PROBE" >/dev/null && break; sleep 1; done
  curl -sf --max-time 5 "$PROBE" >/dev/null || { echo "order server stand-in did not answer; see $STATE/server.log" >&2; exit 1; }
fi
MONO=$(csharp -r:System.Net.Http -e "print(new System.Net.Http.HttpClient().GetStringAsync(\"$PROBE\").Result)" 2>&1 || true)
[ "$MONO" = 2 ] || { echo "Mono does not trust the stand-in's certificate: $MONO" >&2; exit 1; }
echo "order server stand-in answers on https://127.0.0.1:443 (log: $STATE/server.log)"
