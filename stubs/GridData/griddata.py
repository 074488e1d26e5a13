"""Stand-in for the grid back-test's web address (the page's sURL34), on loopback, from griddata.json.

    python3 stubs/GridData/griddata.py <port>

GET /<EX><code>_<yyyyMMdd>_<yyyyMMdd>.zip (e.g. /SH600000_20240102_20240131.zip) -> a zip holding
one file, <name>.csv: the instrument's one-minute lines for its days within the two dates, each
"sysCode,yyyyMMdd,HHMMSS,preClose,open,high,low,close,volume,turnover,cumVolume,cumTurnover,avgPrice"
(HHMMSS without leading zeros, the minute's start). A minute's prices and volume are interpolated
between the day's key points; 404 for an unknown instrument or no day in range.
"""
import io
import json
import os
import re
import sys
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "griddata.json"), encoding="utf-8"))


def seconds(hms):
    h, m, s = (hms.split(":") + ["0"])[:3]
    return int(h) * 3600 + int(m) * 60 + int(s)


def at(points, t):
    """Price and cumulative volume at second t of the day, linear between key points."""
    for (t0, p0, v0), (t1, p1, v1) in zip(points, points[1:]):
        if t0 <= t <= t1:
            f = (t - t0) / float(t1 - t0)
            return p0 + (p1 - p0) * f, v0 + (v1 - v0) * f
    first, last = points[0], points[-1]
    return (first[1], first[2]) if t < first[0] else (last[1], last[2])


def lines(inst, start, end):
    out = []
    bounds = [seconds(x) for x in inst["sessions"].split("$")]
    nd = inst["priceDecimal"]
    for day in sorted(d for d in inst["days"] if start <= d <= end):
        rec = inst["days"][day]
        points = [(seconds(t), float(p), float(v)) for t, p, v in (x.split() for x in rec["points"])]
        cum_vol = cum_turn = 0.0
        for s0, s1 in zip(bounds[0::2], bounds[1::2]):
            for t in range(s0, s1, 60):
                (o, v0), (c, v1) = at(points, t), at(points, t + 60)
                inner = [p for tp, p, _ in points if t < tp < t + 60]
                o, c = round(o, nd), round(c, nd)
                vol = int(round(v1 - v0))
                turn = round(vol * (o + c) / 2, 2)
                cum_vol += vol
                cum_turn += turn
                avg = round(cum_turn / cum_vol, 4) if cum_vol else c
                hhmmss = "%d%02d%02d" % (t // 3600, t // 60 % 60, t % 60)
                out.append(",".join(str(x) for x in [inst["sysCode"], day, hhmmss, rec["preClose"], o, round(max([o, c] + inner), nd),
                                                     round(min([o, c] + inner), nd), c, vol, turn, int(cum_vol), round(cum_turn, 2), avg]))
    return out


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        m = re.match(r"^/(\w+?)_(\d{8})_(\d{8})\.zip$", self.path.split("?")[0])
        rows = lines(DATA[m.group(1)], m.group(2), m.group(3)) if m and m.group(1) in DATA else []
        if not rows:
            self.send_error(404, "unknown instrument or no day in range")
            return
        buf = io.BytesIO()
        with zipfile.ZipFile(buf, "w", zipfile.ZIP_DEFLATED) as z:
            z.writestr(self.path.strip("/")[:-4] + ".csv", "\n".join(rows) + "\n")
        body = buf.getvalue()
        self.send_response(200)
        self.send_header("Content-Type", "application/zip")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, fmt, *args):
        sys.stderr.write("griddata: " + fmt % args + "\n")


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 19080
    print("grid data stand-in listening on 127.0.0.1:%d" % port, flush=True)
    ThreadingHTTPServer(("127.0.0.1", port), Handler).serve_forever()
