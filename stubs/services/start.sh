# Stand-in for the maker's web services: starts server.py in the background unless it already answers, then waits until it does.
# Usage: bash stubs/services/start.sh [port]   (port also from WEBMINER_SERVICES_PORT, default 5080)
dir="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
port="${1:-${WEBMINER_SERVICES_PORT:-5080}}"
data="${WEBMINER_SERVICES_DATA:-$dir/runtime}"
answers() {
    python3 -c "import urllib.request; urllib.request.urlopen('http://127.0.0.1:$port/api/version-info', timeout=1)" 2>/dev/null
}
answers && exit 0
mkdir -p "$data"
nohup python3 "$dir/server.py" "$port" >>"$data/server.log" 2>&1 &
echo $! >"$data/server-$port.pid"
for _ in $(seq 50); do
    answers && exit 0
    sleep 0.2
done
echo "services stand-in did not answer on 127.0.0.1:$port (see $data/server.log)" >&2
exit 1
