#!/bin/sh
# Stand-in for the PSM runtime's file system: /Application is the game's folder (src/),
# /Documents the writable save folder (.documents/, kept between runs, not tracked).
# Usage: sh host.sh <command...>   e.g.  sh host.sh dotnet run --project src
top=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$top/.documents"
ln -sfn "$top/src" /Application
ln -sfn "$top/.documents" /Documents
exec "$@"
