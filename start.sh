#!/usr/bin/env bash
# Builds WMI Monitor and starts it against the stand-ins: the WMI hosts of stubs/Wmi/hosts (or
# of $WMI_HOSTS) and the thwack stand-in on 127.0.0.1:$THWACK_PORT, which this script starts too
# with the account $THWACK_USER / $THWACK_PASSWORD.
set -e
cd "$(dirname "$0")"
port=${THWACK_PORT:-18080}
out=src/bin/Debug/net48
dotnet build src/WmiMonitor.csproj -nologo -v q
dotnet build stubs/Thwack/Thwack.csproj -nologo -v q

# Mono's registry lacks the Run key every Windows host has; the main window reads it at start.
mkdir -p ~/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run

cat > "$out/community.config" <<CONFIG
<appSettings>
  <add key="ThwackFeedUrl" value="http://127.0.0.1:$port/productfeeds/xmlfeed.aspx?showfolder=APM" />
  <add key="ThwackDownloadUrl" value="http://127.0.0.1:$port/api/downloadfromproduct.ashx" />
  <add key="ThwackUploadUrl" value="http://127.0.0.1:$port/api/uploadfromproduct.ashx" />
</appSettings>
CONFIG

mono stubs/Thwack/bin/Debug/net48/ThwackStandIn.exe "$port" "${THWACK_USER:-demo}" "${THWACK_PASSWORD:-demo}" &
trap 'kill $! 2>/dev/null' EXIT
MONO_IOMAP=all MONO_HELP_VIEWER=${MONO_HELP_VIEWER:-xdg-open} mono "$out/WmiMonitor.exe"
