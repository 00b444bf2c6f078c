#!/bin/sh
# Stand-in for the receipt printer, a device that is not here. Starts CUPS if it is not running and
# makes a Debian cups-pdf printer, "Receipt", the default printer, so that every receipt the
# program prints lands as a PDF file in ~/PDF (packages cups and printer-driver-cups-pdf; run as root).
# Its paper is Ledger: Mono draws the receipt's 760-unit-wide layout in points, wider than A4, and
# Ledger is the widest paper that Mono takes as a printer's default.
running() { lpstat -r 2>/dev/null | grep -q "is running"; }
running || cupsd
until running; do sleep 1; done
lpstat -p Receipt >/dev/null 2>&1 || lpadmin -p Receipt -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_noopt.ppd -o PageSize=Ledger 2>/dev/null
lpadmin -d Receipt
