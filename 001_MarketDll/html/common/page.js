// Shared by the pages the MarketDll controls load. Page.start(triggers, calls) defines each
// function the control runs in the page as a stub that logs "Name(args...)", and adds, for each
// [method, example arguments...] entry of calls, a button that calls window_external.method
// (the object the control binds) with the arguments typed in its box (a JSON list body).
var Page = {
    log: function (line) {
        var log = document.getElementById('log');
        log.appendChild(document.createTextNode(line + '\n'));
        while (log.childNodes.length > 500) log.removeChild(log.firstChild);
    },
    start: function (triggers, calls) {
        var box = document.createElement('div'), log = document.createElement('pre');
        log.id = 'log';
        document.body.appendChild(box);
        document.body.appendChild(log);
        Page.log('query ' + location.search);
        triggers.forEach(function (name) {
            window[name] = function () {
                Page.log(name + '(' + Array.prototype.map.call(arguments, function (a) { return JSON.stringify(a); }).join(', ') + ')');
            };
        });
        (calls || []).forEach(function (call) {
            var p = document.createElement('p'), button = document.createElement('button'), input = document.createElement('input');
            button.textContent = call[0];
            input.size = 80;
            input.value = JSON.stringify(call.slice(1)).slice(1, -1);
            button.onclick = function () {
                Page.log('-> ' + call[0] + '(' + input.value + ')');
                new Promise(function (done) {
                    done(window_external[call[0]].apply(window_external, JSON.parse('[' + input.value + ']')));
                }).then(function (r) {
                    if (r !== undefined && r !== null) Page.log('<- ' + call[0] + ' ' + JSON.stringify(r));
                }, function (e) { Page.log('<- ' + call[0] + ' error ' + e); });
            };
            p.appendChild(button);
            p.appendChild(input);
            box.appendChild(p);
        });
    }
};
