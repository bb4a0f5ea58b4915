# Sourced by test.sh and run.sh. Mono previews and prints only through a CUPS queue (with none,
# PrintDocument.Print and PrintPreviewDialog answer "No printers are installed."): this starts
# the local CUPS scheduler and gives it a PDF printer (cups-pdf, its PDFs land in ~/PDF).
if command -v cupsd >/dev/null && [ "$(id -u)" -eq 0 ]; then
  lpstat -r 2>/dev/null | grep -q "^scheduler is running" || { cupsd; sleep 1; }
  lpstat -p pdf >/dev/null 2>&1 || { lpadmin -p pdf -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E && lpadmin -d pdf; } 2>/dev/null
fi
