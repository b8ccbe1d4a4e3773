#!/bin/sh
# Installs and starts what the library needs here (as root): Mono and Windows Forms, Xvfb on :99,
# and CUPS with two PDF queues standing in for printers (PDF, the default, and PDF2).
set -e
PATH=/usr/sbin:/sbin:$PATH
pkgs="mono-devel libmono-system-windows-forms4.0-cil xvfb cups printer-driver-cups-pdf fonts-wqy-zenhei poppler-utils"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends $pkgs
fi
# Both start afresh: one still shutting down would pass for running, and its stale socket for ready.
pkill -x 'Xvfb|cupsd' || true
while pgrep -x 'Xvfb|cupsd' >/dev/null; do sleep 1; done
rm -f /tmp/.X11-unix/X99 /tmp/.X99-lock
Xvfb :99 -screen 0 1024x768x24 </dev/null >/dev/null 2>&1 &
cupsd </dev/null >/dev/null 2>&1
until [ -e /tmp/.X11-unix/X99 ]; do sleep 1; done
until lpstat -r >/dev/null 2>&1; do sleep 1; done
for queue in PDF PDF2; do
	lpstat -p $queue >/dev/null 2>&1 || lpadmin -p $queue -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
done
lpadmin -d PDF
