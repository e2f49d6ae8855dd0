# Sourced by start.sh and test.sh: starts, as needed, a display and the stub server of stubs/server,
# and stops on exit only what it started, by process id.
started=()
trap 'for pid in "${started[@]}"; do kill "$pid" 2>/dev/null || true; done' EXIT

# An Xvfb display when there is none.
start_display() {
  if [ -z "${DISPLAY:-}" ]; then
    local file
    file=$(mktemp)
    Xvfb -displayfd 3 -screen 0 1280x800x24 3>"$file" 2>/dev/null &
    started+=($!)
    for _ in $(seq 50); do [ -s "$file" ] && break; sleep 0.2; done
    export DISPLAY=":$(cat "$file")"
    echo "Xvfb display $DISPLAY"
  fi
}

# The stub server on 127.0.0.1 at the port of its data file, unless one already answers there.
start_stub() {
  local dir port
  dir=$(cd "$(dirname "${BASH_SOURCE[0]}")/server" && pwd)
  [ -d "$dir/node_modules" ] || (cd "$dir" && npm ci --no-audit --no-fund)
  port=$(node -p "require('$dir/data.json').port")
  if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    node "$dir/server.js" >"$dir/stub.log" 2>&1 &
    started+=($!)
    for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
  fi
  echo "stub server on 127.0.0.1:$port, log in $dir/stub.log"
}
