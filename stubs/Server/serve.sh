#!/usr/bin/env bash
# Stand-in for the app's web service: `serve.sh COMMAND...` builds and starts the server, runs the
# command with the app's host names pointed at it and its certificate trusted, then stops it.
# `serve.sh start` and `serve.sh stop` start and stop the built server alone.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
hosts="www.voiceapp-service.example www.messages.example www.agentportal.example www.dealerapp.example
       www.dealer-portal.example www.promo-service.example www.dealerportal.example www.agentvoice.example"

start() {
    grep -q "www.agentvoice.example" /etc/hosts || echo "127.0.0.1" $hosts >> /etc/hosts
    if [ ! -f "$here/cert/cert.pem" ]; then
        mkdir -p "$here/cert"
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=BelteNo web service stand-in" \
            -addext "subjectAltName=$(printf 'DNS:%s,' $hosts | sed 's/,$//')" \
            -keyout "$here/cert/key.pem" -out "$here/cert/cert.pem" 2>/dev/null
        cat "${SSL_CERT_FILE:-/etc/ssl/certs/ca-certificates.crt}" "$here/cert/cert.pem" > "$here/cert/bundle.pem"
    fi
    (cd "$here" && exec dotnet bin/Release/net10.0/Server.dll > server.log 2>&1) &
    echo $! > "$here/server.pid"
    for _ in $(seq 100); do
        (echo > /dev/tcp/127.0.0.1/443) 2>/dev/null && return 0
        sleep 0.2
    done
    cat "$here/server.log"; return 1
}

stop() {
    [ -f "$here/server.pid" ] || return 0
    kill "$(cat "$here/server.pid")" 2>/dev/null || true
    while (echo > /dev/tcp/127.0.0.1/443) 2>/dev/null; do sleep 0.2; done
    rm -f "$here/server.pid"
}

case "${1:-}" in
    start) start ;;
    stop) stop ;;
    *)
        dotnet build "$here/Server.csproj" -c Release -v q -nologo
        stop
        start
        trap stop EXIT
        SSL_CERT_FILE="$here/cert/bundle.pem" "$@"
        ;;
esac
