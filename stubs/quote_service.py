#!/usr/bin/env python3
"""Stand-in for the StockQuote SOAP web service, which is gone: answers GetQuote on 127.0.0.1 at the
port of the StockQuoteUrl setting in src/App.config, from the rows of quotes.csv beside it."""
import csv, os, re
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.sax.saxutils import escape

HERE = os.path.dirname(os.path.abspath(__file__))
NS = "http://www.webserviceX.NET/"
ENVELOPE = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap='
            '"http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>%s</soap:Body></soap:Envelope>')
FIELDS = ["Name", "Last", "Date", "Time", "Change", "Open", "High", "Low", "Volume", "MktCap",
          "PercentageChange", "PreviousClose", "AnnRange", "Earns"]


def quote_xml(row):
    row = dict(row, Change="", PercentageChange="")
    if row["PreviousClose"]:  # empty on a stock's first day of trading: no change to give
        last, previous = float(row["Last"]), float(row["PreviousClose"])
        change = last - previous
        sign = "-" if change < 0 else "+"
        row.update(Change="%s%.2f" % (sign, abs(change)),
                   PercentageChange="%s%.2f%%" % (sign, abs(change) / previous * 100))
    return "<StockQuotes><Stock>%s</Stock></StockQuotes>" % "".join(
        "<%s>%s</%s>" % (f, escape(row[f]), f) for f in FIELDS)


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        symbol = (ET.fromstring(body).findtext(".//{%s}symbol" % NS) or "").strip()
        with open(os.path.join(HERE, "quotes.csv"), newline="", encoding="utf-8") as f:
            rows = [r for r in csv.DictReader(f) if r["Symbol"].upper() == symbol.upper()]
        if rows:
            status, content = 200, ('<GetQuoteResponse xmlns="%s"><GetQuoteResult>%s</GetQuoteResult>'
                                    '</GetQuoteResponse>' % (NS, escape(quote_xml(rows[0]))))
        else:
            status, content = 500, ('<soap:Fault><faultcode>soap:Client</faultcode><faultstring>'
                                    'Unknown symbol: "%s"</faultstring><detail/></soap:Fault>' % escape(symbol))
        data = (ENVELOPE % content).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    with open(os.path.join(HERE, "..", "src", "App.config")) as f:
        port = int(re.search(r'key="StockQuoteUrl" value="http://[^:/]+:(\d+)', f.read()).group(1))
    HTTPServer(("127.0.0.1", port), Handler).serve_forever()
