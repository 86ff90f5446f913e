/* Helpers shared by the month, the menu and the bubble. */
var DayPilot = window.DayPilot || {};
window.DayPilot = DayPilot;

(function() {

    // Dates travel as "yyyy-MM-ddTHH:mm:ss" strings; inside the scripts they are UTC milliseconds.
    DayPilot.Date = {
        dayMs: 24 * 60 * 60 * 1000,
        parse: function(s) {
            var m = /^(\d{4})-(\d{2})-(\d{2})(?:T(\d{2}):(\d{2})(?::(\d{2}))?)?/.exec(s);
            return Date.UTC(+m[1], +m[2] - 1, +m[3], +(m[4] || 0), +(m[5] || 0), +(m[6] || 0));
        },
        format: function(ms) {
            var d = new Date(ms);
            var p = function(n) { return (n < 10 ? "0" : "") + n; };
            return d.getUTCFullYear() + "-" + p(d.getUTCMonth() + 1) + "-" + p(d.getUTCDate()) + "T" + p(d.getUTCHours()) + ":" + p(d.getUTCMinutes()) + ":" + p(d.getUTCSeconds());
        },
        addDays: function(ms, days) {
            var d = new Date(ms);
            d.setUTCDate(d.getUTCDate() + days);
            return d.getTime();
        },
        // midnight of the day
        day: function(ms) {
            var d = new Date(ms);
            return Date.UTC(d.getUTCFullYear(), d.getUTCMonth(), d.getUTCDate());
        },
        dayOfWeek: function(ms) {
            return new Date(ms).getUTCDay();
        },
        daysBetween: function(a, b) {
            return Math.round((DayPilot.Date.day(b) - DayPilot.Date.day(a)) / DayPilot.Date.dayMs);
        },
        // "Clock12Hours" gives 9:05 AM, otherwise 9:05
        hourMinutes: function(ms, timeFormat) {
            var d = new Date(ms);
            var h = d.getUTCHours();
            var m = d.getUTCMinutes();
            var mm = (m < 10 ? "0" : "") + m;
            if (timeFormat === "Clock12Hours") {
                return (h % 12 === 0 ? 12 : h % 12) + ":" + mm + " " + (h < 12 ? "AM" : "PM");
            }
            return h + ":" + mm;
        }
    };

    DayPilot.$ = function(id) {
        return document.getElementById(id);
    };

    DayPilot.ce = function(tag, className) {
        var el = document.createElement(tag);
        if (className) {
            el.className = className;
        }
        return el;
    };

    // registers/unregisters an event handler
    DayPilot.re = function(el, name, fn) {
        el.addEventListener(name, fn, false);
    };
    DayPilot.ue = function(el, name, fn) {
        el.removeEventListener(name, fn, false);
    };

    DayPilot.cancel = function(ev) {
        ev.preventDefault();
        ev.stopPropagation();
    };

    // absolute position of an element in the page
    DayPilot.abs = function(el) {
        var r = el.getBoundingClientRect();
        return { x: r.left + window.pageXOffset, y: r.top + window.pageYOffset, w: r.width, h: r.height };
    };

    // mouse position in the page
    DayPilot.mc = function(ev) {
        return { x: ev.pageX, y: ev.pageY };
    };

    // the form holding the element (or the page's first form)
    DayPilot.form = function(el) {
        for (var p = el; p; p = p.parentNode) {
            if (p.tagName && p.tagName.toUpperCase() === "FORM") {
                return p;
            }
        }
        return document.forms[0];
    };

    // The server's JSON writes ' as \', which JSON.parse refuses; a script literal takes it.
    DayPilot.parseJson = function(text) {
        return eval("(" + text + ")");
    };

    // runs page code with the named variables set
    DayPilot.exec = function(code, names, values, thisArg) {
        return Function.apply(null, names.concat([code])).apply(thisArg || window, values);
    };

    DayPilot.htmlEncode = function(s) {
        return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;");
    };

})();
