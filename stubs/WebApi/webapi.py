"""Stand-in for the brokerage web API that CombCondApp asks for a stock's free float (turnover
rate, condition '4') and its daily funds flow (condition '9'), on loopback, from webapi.json.

    python3 stubs/WebApi/webapi.py <port>

GET /news-center/stock/f10/concept/<sysCode>/<securityID>  -> {"code":0,"data":{...,"floatAShr":N}}
GET /index-api/index/stock/fundsFlow/day?sysCode=<sysCode>   -> {"code":0,"data":["row",...]}
A funds-flow row is "sysCode,name,yyyyMMdd,close,change%, then amount,volume,share% for large in,
large out, small in and small out"; a day's date is today plus its offset in the data file, and
each share is that amount over the day's four amounts.
"""
import datetime
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "webapi.json"), encoding="utf-8"))


def funds_rows(code, stock):
    rows = []
    for day in stock["fundsFlow"]:
        date = (datetime.date.today() + datetime.timedelta(days=day["offset"])).strftime("%Y%m%d")
        flows = [day["largeIn"], day["largeOut"], day["smallIn"], day["smallOut"]]
        total = sum(f[0] for f in flows) or 1
        cols = [code, stock["name"], date, day["close"], day["changePct"]]
        for amount, volume in flows:
            cols += [amount, volume, round(amount * 100.0 / total, 2)]
        rows.append(",".join(str(c) for c in cols))
    return rows


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        parts = url.path.strip("/").split("/")
        body = None
        if url.path.startswith("/news-center/stock/f10/concept/") and len(parts) == 6 and parts[4] in DATA:
            stock = DATA[parts[4]]
            body = {"code": 0, "data": {"sysCode": parts[4], "securityID": parts[5], "name": stock["name"], "floatAShr": stock["floatAShr"]}}
        elif url.path == "/index-api/index/stock/fundsFlow/day":
            code = parse_qs(url.query).get("sysCode", [""])[0]
            if code in DATA:
                body = {"code": 0, "data": funds_rows(code, DATA[code])}
        status = 200 if body else 404
        payload = json.dumps(body or {"code": 404, "msg": "unknown path or code"}, ensure_ascii=False).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 19080
    print("web API stand-in on 127.0.0.1:%d" % port, flush=True)
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
