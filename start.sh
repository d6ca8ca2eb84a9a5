#!/usr/bin/env bash
# Starts the app: the stand-in Firebase server with the sample database on a free loopback
# port, the app's settings pointed at it, then the stand-in phone host on this terminal.
# The server stops when the host ends.
set -eu
cd "$(dirname "$0")"
dotnet build TORDARIX.slnx -nologo -v quiet -clp:NoSummary >&2
log=$(mktemp)
dotnet stubs/FirebaseServer/bin/Debug/net10.0/FirebaseServer.dll stubs/FirebaseServer/sample-db.json --urls http://127.0.0.1:0 >"$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until url=$(grep -o 'http://127\.0\.0\.1:[0-9]*' "$log"); do
    kill -0 $server 2>/dev/null || { cat "$log" >&2; exit 1; }
    sleep 0.2
done
export TORDARIX_FIREBASE_URL="$url/"
export TORDARIX_TOKEN_REFRESH_URL="$url/v1/token?key={0}"
export TORDARIX_NOTIFY_URL="$url/CallSupportTeam?IssueId={0}&SenderId={1}"
export FIREBASE_AUTH_URL="$url/v1/accounts:signInWithPassword?key="
dotnet stubs/PhoneHost/bin/Debug/net10.0/PhoneHost.dll
