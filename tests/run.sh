#!/bin/bash
# Builds the whole solution and runs every test under Mono and Xvfb.
# The tests run from bin/, the installation folder, so that Application.StartupPath is where the programs' data files are.
# The last line printed is the count: "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
dotnet build PhoneControl.sln -c Release -nologo -v q
PACKAGES=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: *//')
cp "$PACKAGES"/xunit.runner.console/2.9.3/tools/net48/* bin/
rm -f bin/TestResults.xml
set +e
xvfb-run -a -s "-screen 0 1280x1024x24" mono bin/xunit.console.exe bin/PhoneControl.Tests.dll -noshadow -parallel none -xml bin/TestResults.xml
set -e
python3 - <<'PY'
import xml.etree.ElementTree as ET, sys
try:
    root = ET.parse("bin/TestResults.xml").getroot()
except Exception:
    print("0 passed, 1 failed"); sys.exit(1)
passed = sum(int(a.get("passed", 0)) for a in root.iter("assembly"))
failed = sum(int(a.get("failed", 0)) + int(a.get("errors", 0)) for a in root.iter("assembly"))
print("%d passed, %d failed" % (passed, failed))
sys.exit(1 if failed or not passed else 0)
PY
