/* The month view in the browser. JsInitMonth creates it, sets its fields and calls init(). */
var DayPilot = window.DayPilot || {};

(function() {

    var D = DayPilot.Date;

    // an event as the page's scripts see it; one per drawn part
    DayPilot.Event = function(data, calendar, part) {
        this.data = data;
        this.calendar = calendar;
        this.part = part;
        this.div = null;
    };
    DayPilot.Event.prototype.value = function() { return this.data.Value; };
    DayPilot.Event.prototype.start = function() { return this.data.Start; };
    DayPilot.Event.prototype.end = function() { return this.data.End; };
    DayPilot.Event.prototype.text = function() { return this.data.Text; };
    DayPilot.Event.prototype.tag = function(field) {
        var i = (this.calendar.tagFields || []).indexOf(field);
        return (i < 0 || !this.data.Tag) ? null : this.data.Tag[i];
    };
    DayPilot.Event.prototype.toJSON = function() {
        var tag = {};
        var fields = this.calendar.tagFields || [];
        for (var i = 0; i < fields.length; i++) {
            tag[fields[i]] = this.data.Tag ? this.data.Tag[i] : null;
        }
        return {
            value: this.data.Value,
            start: this.data.Start,
            end: this.data.End,
            text: this.data.Text,
            resource: this.data.Resource || null,
            isAllDay: this.data.AllDay ? 1 : 0,
            tag: tag,
            recurrentMasterId: this.data.RecurrentMasterId || null
        };
    };

    DayPilot.Month = function(id) {
        this.id = id;
        this.events = [];
        this.selectedEvents = [];
        this.clientState = {};
        this.hashes = {};
        this.selection = null;
    };

    // ASP.NET client callback answers
    DayPilot.Month.callBackResult = function(result, ctx) {
        ctx._onResult(result);
    };
    // an exception thrown by a handler; CallBackErrorJavaScript reads the text after "$$$"
    DayPilot.Month.callBackError = function(result, ctx) {
        ctx._onError("$$$" + result);
    };

    var M = DayPilot.Month.prototype;

    M.init = function() {
        var self = this;
        this.main = DayPilot.$(this.id);
        DayPilot.re(this.main, "mousedown", function(ev) { self._onMouseDown(ev); });
        DayPilot.re(this.main, "click", function(ev) { self._onClick(ev); });
        DayPilot.re(this.main, "dblclick", function(ev) { self._onDblClick(ev); });
        DayPilot.re(this.main, "contextmenu", function(ev) { self._onContextMenu(ev); });
        DayPilot.re(document, "mousemove", function(ev) { self._onMouseMove(ev); });
        DayPilot.re(document, "mouseup", function(ev) { self._onMouseUp(ev); });
        this._draw(null);
        this._startAutoRefresh();
    };

    // ---- actions sent to the server

    M.commandCallBack = function(command, data) {
        this._request("CallBack", "Command", { command: command }, data);
    };

    M.eventMenuClick = function(e, command, action) {
        this._request(action, "EventMenuClick", { e: e.toJSON(), command: command }, null);
    };

    M.timeRangeMenuClick = function(selection, command, action) {
        this._request(action, "TimeRangeMenuClick", { selection: { start: selection.start, end: selection.end }, command: command }, null);
    };

    M._request = function(how, action, parameters, data) {
        if (!this._autoRefreshing) {
            this._autoRefreshCount = 0;
        }
        var selected = [];
        for (var i = 0; i < this.selectedEvents.length; i++) {
            var s = this.selectedEvents[i];
            selected.push({ value: s.value, start: s.start, end: s.end, text: s.text, resource: s.resource, isAllDay: s.isAllDay ? 1 : 0, tag: s.tag, recurrentMasterId: s.recurrentMasterId });
        }
        var arg = "JSON" + JSON.stringify({
            action: action,
            parameters: parameters,
            data: data === undefined ? null : data,
            header: { startDate: this.startDate, selected: selected, clientState: this.clientState || {}, hashes: this.hashes || {} }
        });
        if (how === "PostBack") {
            this.postBackFn(arg);
        }
        else {
            this.callBackFn(arg, this);
        }
    };

    // runs an action the way its handling says
    M._fire = function(handling, action, parameters, code, names, values) {
        switch (handling) {
            case "JavaScript":
                DayPilot.exec(code, names, values, this);
                break;
            case "PostBack":
                this._request("PostBack", action, parameters, null);
                break;
            case "CallBack":
            case "Notify":
                this._request("CallBack", action, parameters, null);
                break;
        }
    };

    M._onResult = function(result) {
        if (typeof result === "string" && result.indexOf("$$$") === 0) {
            this._onError(result);
            return;
        }
        var r = DayPilot.parseJson(result);
        if (r.VsUpdate) {
            this._setVsUpdate(r.VsUpdate);
        }
        this.clientState = r.ClientState;
        this.selectedEvents = r.SelectedEvents || [];
        if (r.UpdateType === "None") {
            this._markSelected();
        }
        else {
            this.events = r.Events || [];
            if (r.UpdateType === "Full") {
                this.startDate = r.StartDate;
                this.cellProperties = r.CellProperties;
                this.headerProperties = r.HeaderProperties;
                this.hashes = r.Hashes;
            }
            this._draw(r.CallBackData);
        }
        if (r.Message) {
            this._showMessage(r.Message);
        }
    };

    M._onError = function(result) {
        DayPilot.exec(this.callBackErrorJavaScript, ["result"], [result], this);
    };

    M._setVsUpdate = function(value) {
        var name = this.id + "_vsupdate";
        var input = document.getElementsByName(name)[0];
        if (!input) {
            input = DayPilot.ce("input");
            input.type = "hidden";
            input.name = name;
            input.id = name;
            DayPilot.form(this.main).appendChild(input);
        }
        input.value = value;
    };

    M._showMessage = function(text) {
        var div = DayPilot.ce("div", this._cls("_message"));
        div.innerHTML = text;
        div.style.position = "absolute";
        div.style.left = "0px";
        div.style.right = "0px";
        div.style.top = "0px";
        div.style.pointerEvents = "none";
        if (!this.cssOnly) {
            div.style.padding = "4px";
            div.style.backgroundColor = "#FFFFE1";
            div.style.borderBottom = "1px solid " + this.borderColor;
            div.style.fontFamily = this.eventFontFamily;
            div.style.fontSize = this.eventFontSize;
        }
        this.main.appendChild(div);
        window.setTimeout(function() { if (div.parentNode) { div.parentNode.removeChild(div); } }, 5000);
    };

    M._startAutoRefresh = function() {
        if (!this.autoRefreshEnabled) {
            return;
        }
        var self = this;
        this._autoRefreshCount = 0;
        window.setInterval(function() {
            if (self._autoRefreshCount >= self.autoRefreshMaxCount) {
                return;
            }
            self._autoRefreshCount++;
            self._autoRefreshing = true;
            self.commandCallBack(self.autoRefreshCommand);
            self._autoRefreshing = false;
        }, this.autoRefreshInterval * 1000);
    };

    // ---- layout (the same grid as DayPilotMonth: FirstDay, GetRowCount, GetColCount, GetCells)

    function isWeekend(ms) {
        var d = D.dayOfWeek(ms);
        return d === 0 || d === 6;
    }

    M._prepareLayout = function() {
        var start = D.parse(this.startDate);
        var sd = new Date(start);
        var year = sd.getUTCFullYear();
        var month = sd.getUTCMonth();
        var firstOfMonth = Date.UTC(year, month, 1);
        var base = this.viewType === "Month" ? firstOfMonth : start;
        var first = D.addDays(base, -((D.dayOfWeek(base) - this.weekStarts + 7) % 7));

        if (!this.showWeekend) {
            var previousMonth = new Date(Date.UTC(year, month - 1, 1)).getUTCMonth();
            var lastDayOfWeek = D.addDays(first, 6);
            while (isWeekend(lastDayOfWeek)) {
                lastDayOfWeek = D.addDays(lastDayOfWeek, -1);
            }
            if (new Date(lastDayOfWeek).getUTCMonth() === previousMonth) {
                first = D.addDays(first, 7);
            }
        }

        var rowCount;
        if (this.viewType === "Weeks") {
            rowCount = this.weeks;
        }
        else {
            var last = D.addDays(Date.UTC(year, month + 1, 1), -1);
            if (!this.showWeekend) {
                while (isWeekend(last)) {
                    last = D.addDays(last, -1);
                }
            }
            rowCount = Math.ceil((D.daysBetween(first, last) + 1) / 7);
        }

        var offsets = [];
        for (var c = 0; c < 7; c++) {
            if (this.showWeekend || !isWeekend(D.addDays(first, c))) {
                offsets.push(c);
            }
        }

        this.firstDay = first;
        this.colCount = offsets.length;
        this.rows = [];
        for (var r = 0; r < rowCount; r++) {
            var row = { cells: [], lines: [], top: 0, height: 0 };
            for (var i = 0; i < offsets.length; i++) {
                var cs = D.addDays(first, r * 7 + offsets[i]);
                var props = this.cellProperties ? this.cellProperties[r * offsets.length + i] : null;
                row.cells.push({ row: r, col: i, start: cs, end: D.addDays(cs, 1), business: props ? props.IsBusiness : !isWeekend(cs), props: props, events: [] });
            }
            this.rows.push(row);
        }
    };

    function overlaps(ev, cell) {
        return (ev.start < cell.end && ev.end > cell.start) || (ev.start === ev.end && ev.start >= cell.start && ev.start < cell.end);
    }

    M._compare = function(a, b) {
        var dirs = this.sortDirections || [];
        var sa = a.data.Sort || [];
        var sb = b.data.Sort || [];
        for (var i = 0; i < dirs.length; i++) {
            var x = sa[i] == null ? "" : sa[i];
            var y = sb[i] == null ? "" : sb[i];
            if (x !== y) {
                var result = x < y ? -1 : 1;
                return dirs[i] === "desc" ? -result : result;
            }
        }
        if (a.start !== b.start) {
            return a.start - b.start;
        }
        return (b.end - b.start) - (a.end - a.start);
    };

    M._prepareEvents = function() {
        var self = this;
        var list = [];
        for (var i = 0; i < this.events.length; i++) {
            var data = this.events[i];
            var ev = { data: data, start: D.parse(data.Start), end: D.parse(data.End) };
            if (ev.start <= ev.end) {
                list.push(ev);
            }
        }
        list.sort(function(a, b) { return self._compare(a, b); });

        var lineStep = this.eventHeight + 2;
        var top = 0;
        for (var r = 0; r < this.rows.length; r++) {
            var row = this.rows[r];
            var lines = 0;
            for (var j = 0; j < list.length; j++) {
                var e = list[j];
                if (this.eventStackingMode === "Cell") {
                    for (var c = 0; c < row.cells.length; c++) {
                        var cell = row.cells[c];
                        if (e.start >= cell.start && e.start < cell.end) {
                            row.lines.push({ ev: e, row: r, col: c, span: 1, line: cell.events.length, startsHere: true, endsHere: true });
                            cell.events.push(e);
                            lines = Math.max(lines, cell.events.length);
                        }
                    }
                    continue;
                }
                var first = -1;
                var last = -1;
                for (var k = 0; k < row.cells.length; k++) {
                    if (overlaps(e, row.cells[k])) {
                        if (first < 0) {
                            first = k;
                        }
                        last = k;
                    }
                }
                if (first < 0) {
                    continue;
                }
                var part = { ev: e, row: r, col: first, span: last - first + 1, startsHere: e.start >= row.cells[first].start, endsHere: e.end <= row.cells[last].end };
                part.line = this._freeLine(row, part);
                row.lines.push(part);
                lines = Math.max(lines, part.line + 1);
            }
            row.top = top;
            row.height = Math.max(lines * lineStep + this.cellHeaderHeight, this.minCellHeight);
            top += row.height;
        }
    };

    // the first line of the row where the part's columns are free
    M._freeLine = function(row, part) {
        for (var line = 0; ; line++) {
            var free = true;
            for (var i = 0; i < row.lines.length; i++) {
                var p = row.lines[i];
                if (p.line === line && part.col + part.span - 1 >= p.col && part.col <= p.col + p.span - 1) {
                    free = false;
                    break;
                }
            }
            if (free) {
                return line;
            }
        }
    };

    // ---- drawing

    M._cls = function(name) {
        return this.cssClassPrefix ? this.cssClassPrefix + name : "";
    };

    function pct(n, count) {
        return (100 * n / count) + "%";
    }

    M._draw = function(data) {
        this._prepareLayout();
        this._prepareEvents();

        var main = this.main;
        main.innerHTML = "";
        main.className = this._cls("_main");
        main.style.position = "relative";
        main.style.width = this.width;
        main.style.userSelect = "none";
        if (!this.cssOnly) {
            main.style.border = "1px solid " + this.borderColor;
            main.style.boxSizing = "border-box";
        }

        var header = DayPilot.ce("div");
        header.style.position = "relative";
        header.style.height = this.headerHeight + "px";
        main.appendChild(header);
        for (var c = 0; c < this.colCount; c++) {
            header.appendChild(this._drawHeader(c));
        }

        var body = DayPilot.ce("div");
        body.style.position = "relative";
        var last = this.rows[this.rows.length - 1];
        body.style.height = (last ? last.top + last.height : 0) + "px";
        main.appendChild(body);
        this.body = body;

        for (var r = 0; r < this.rows.length; r++) {
            for (var i = 0; i < this.rows[r].cells.length; i++) {
                body.appendChild(this._drawCell(this.rows[r], this.rows[r].cells[i]));
            }
        }

        this.parts = [];
        for (r = 0; r < this.rows.length; r++) {
            for (var j = 0; j < this.rows[r].lines.length; j++) {
                this._drawEvent(this.rows[r].lines[j]);
            }
        }

        if (this.selection && this.timeRangeSelectedHandling === "HoldForever") {
            this._drawSelection();
        }
        else {
            this.selection = null;
        }

        if (this.afterRenderJavaScript) {
            DayPilot.exec(this.afterRenderJavaScript, ["data"], [data], this);
        }
    };

    M._drawHeader = function(c) {
        var start = this.rows[0].cells[c].start;
        var props = this.headerProperties ? this.headerProperties[c] : null;
        var div = DayPilot.ce("div", this._cls("_header"));
        div.style.position = "absolute";
        div.style.left = pct(c, this.colCount);
        div.style.width = pct(1, this.colCount);
        div.style.top = "0px";
        div.style.height = this.headerHeight + "px";
        div.style.overflow = "hidden";
        div.style.boxSizing = "border-box";
        if (!this.cssOnly) {
            div.style.backgroundColor = props ? props.BackColor : this.headerBackColor;
            div.style.color = this.headerFontColor;
            div.style.fontFamily = this.headerFontFamily;
            div.style.fontSize = this.headerFontSize;
            div.style.textAlign = "center";
            div.style.lineHeight = this.headerHeight + "px";
            div.style.borderBottom = "1px solid " + this.borderColor;
            if (c < this.colCount - 1) {
                div.style.borderRight = "1px solid " + this.borderColor;
            }
        }
        if (this.headerClickHandling !== "Disabled") {
            div.style.cursor = "pointer";
        }
        div.innerHTML = props ? props.InnerHTML : this.dayNames[D.dayOfWeek(start)];
        div._dpHeader = D.dayOfWeek(start);
        return div;
    };

    M._drawCell = function(row, cell) {
        var p = cell.props || {};
        var div = DayPilot.ce("div", this._cls("_cell") + (p.CssClass ? " " + p.CssClass : ""));
        div.style.position = "absolute";
        div.style.left = pct(cell.col, this.colCount);
        div.style.width = pct(1, this.colCount);
        div.style.top = row.top + "px";
        div.style.height = row.height + "px";
        div.style.boxSizing = "border-box";
        div.style.overflow = "hidden";
        if (!this.cssOnly) {
            div.style.backgroundColor = p.BackColor || (cell.business ? this.backColor : this.nonBusinessBackColor);
            div.style.borderBottom = "1px solid " + this.innerBorderColor;
            if (cell.col < this.colCount - 1) {
                div.style.borderRight = "1px solid " + this.innerBorderColor;
            }
        }
        if (p.BackImage) {
            div.style.backgroundImage = "url('" + p.BackImage + "')";
        }
        if (p.BackRepeat) {
            div.style.backgroundRepeat = p.BackRepeat;
        }

        var d = new Date(cell.start);
        var h = DayPilot.ce("div", this._cls("_cellheader"));
        h.style.height = this.cellHeaderHeight + "px";
        h.style.overflow = "hidden";
        if (!this.cssOnly) {
            h.style.textAlign = "right";
            h.style.paddingRight = "2px";
            h.style.backgroundColor = p.HeaderBackColor || this.cellHeaderBackColor;
            h.style.color = this.cellHeaderFontColor;
            h.style.fontFamily = this.cellHeaderFontFamily;
            h.style.fontSize = this.cellHeaderFontSize;
        }
        h.innerHTML = p.HeaderText != null ? p.HeaderText : (d.getUTCDate() === 1 ? this.monthNames[d.getUTCMonth()] + " " + 1 : "" + d.getUTCDate());
        div.appendChild(h);

        if (p.HTML) {
            var inner = DayPilot.ce("div");
            inner.innerHTML = p.HTML;
            div.appendChild(inner);
        }
        return div;
    };

    M._drawEvent = function(part) {
        var data = part.ev.data;
        var e = new DayPilot.Event(data, this, part);
        var back = data.BackColor || this.eventBackColor;
        var height = this.eventHeight;

        var div = DayPilot.ce("div", this._cls("_event"));
        e.div = div;
        div._dpEvent = e;
        div.style.position = "absolute";
        div.style.left = "calc(" + pct(part.col, this.colCount) + " + 2px)";
        div.style.width = "calc(" + pct(part.span, this.colCount) + " - 4px)";
        div.style.top = (this.rows[part.row].top + this.cellHeaderHeight + part.line * (height + 2)) + "px";
        div.style.height = height + "px";
        div.style.boxSizing = "border-box";
        div.style.overflow = "hidden";
        div.style.whiteSpace = "nowrap";
        if (this.eventMoveHandling !== "Disabled") {
            div.style.cursor = "move";
        }
        else if (this.eventClickHandling !== "Disabled") {
            div.style.cursor = "pointer";
        }
        if (!this.cssOnly) {
            div.style.backgroundColor = back;
            div.style.border = "1px solid " + this.eventBorderColor;
            div.style.color = this.eventFontColor;
            div.style.fontFamily = this.eventFontFamily;
            div.style.fontSize = this.eventFontSize;
            div.style.lineHeight = (height - 2) + "px";
            if (this.eventCorners === "Rounded") {
                div.style.borderRadius = "5px";
            }
        }
        if (this.showToolTip && !this.bubble) {
            div.title = data.ToolTip || data.Text;
        }

        var text = DayPilot.ce("div", this._cls("_event_inner"));
        var textSpan = DayPilot.ce("span");
        textSpan.innerHTML = data.InnerHTML != null ? data.InnerHTML : data.Text;
        text.appendChild(textSpan);
        text.style.position = "relative";
        if (this.eventTextAlignment === "Center") {
            text.style.textAlign = "center";
        }
        else {
            text.style.paddingLeft = (this.eventStartTime ? this.eventTextLeftIndent : 2) + "px";
        }
        var floats = this.eventTextLayer === "Floats";
        text.style.zIndex = floats ? 2 : 1;
        if (floats && !this.cssOnly) {
            textSpan.style.backgroundColor = back;
        }
        div.appendChild(text);

        if (this.eventStartTime) {
            var left = this._timeSpan(part.startsHere ? D.hourMinutes(part.ev.start, this.timeFormat) : "~", back, !floats);
            left.style.left = "0px";
            if (this.eventTextAlignment !== "Center") {
                left.style.width = this.eventTextLeftIndent + "px";
                left.style.textAlign = "right";
            }
            div.appendChild(left);
        }
        if (this.eventEndTime) {
            var right = this._timeSpan(part.endsHere ? D.hourMinutes(part.ev.end, this.timeFormat) : "~", back, !floats);
            right.style.right = "2px";
            div.appendChild(right);
        }

        if (this.eventResizeHandling !== "Disabled") {
            if (part.startsHere) {
                div.appendChild(this._resizeHandle("start"));
            }
            if (part.endsHere) {
                div.appendChild(this._resizeHandle("end"));
            }
        }

        var self = this;
        DayPilot.re(div, "mouseenter", function(ev) {
            var bubble = self.bubble ? window[self.bubble] : null;
            if (bubble && !self._drag) {
                bubble.showEvent(e, ev);
            }
        });
        DayPilot.re(div, "mouseleave", function() {
            var bubble = self.bubble ? window[self.bubble] : null;
            if (bubble) {
                bubble.hideOnMouseOut();
            }
        });

        this.body.appendChild(div);
        this.parts.push(e);
        this._markSelected(e);

        if (this.afterEventRenderJavaScript) {
            DayPilot.exec(this.afterEventRenderJavaScript, ["e", "div"], [e, div], this);
        }
    };

    M._timeSpan = function(text, back, over) {
        var span = DayPilot.ce("div", this._cls("_event_time"));
        span.innerHTML = text;
        span.style.position = "absolute";
        span.style.top = "0px";
        span.style.zIndex = over ? 2 : 1;
        if (!this.cssOnly) {
            span.style.color = this.eventTimeFontColor;
            span.style.fontFamily = this.eventTimeFontFamily;
            span.style.fontSize = this.eventTimeFontSize;
            if (over) {
                span.style.backgroundColor = back;
            }
        }
        return span;
    };

    M._resizeHandle = function(edge) {
        var h = DayPilot.ce("div");
        h._dpResize = edge;
        h.style.position = "absolute";
        h.style.top = "0px";
        h.style.bottom = "0px";
        h.style.width = "5px";
        h.style[edge === "start" ? "left" : "right"] = "0px";
        h.style.cursor = edge === "start" ? "w-resize" : "e-resize";
        h.style.zIndex = 3;
        return h;
    };

    M._isSelected = function(e) {
        for (var i = 0; i < this.selectedEvents.length; i++) {
            var s = this.selectedEvents[i];
            if (s.value === e.value() && (s.value != null || s.start === e.start())) {
                return true;
            }
        }
        return false;
    };

    // draws the selected events as selected (one event, or all of them)
    M._markSelected = function(e) {
        var list = e ? [e] : (this.parts || []);
        var cls = this._cls("_selected");
        for (var i = 0; i < list.length; i++) {
            var p = list[i];
            var selected = this._isSelected(p);
            if (cls) {
                p.div.classList.toggle(cls, selected);
            }
            if (!this.cssOnly) {
                p.div.style.outline = selected ? "2px solid " + this.eventBorderColor : "";
                p.div.style.outlineOffset = "-2px";
            }
        }
    };

    // overlay divs over the days of a range, one per row part
    M._overlay = function(start, end, className) {
        var divs = [];
        var range = { start: start, end: end };
        for (var r = 0; r < this.rows.length; r++) {
            var row = this.rows[r];
            var first = -1;
            var last = -1;
            for (var c = 0; c < row.cells.length; c++) {
                if (overlaps(range, row.cells[c])) {
                    if (first < 0) {
                        first = c;
                    }
                    last = c;
                }
            }
            if (first < 0) {
                continue;
            }
            var div = DayPilot.ce("div", className);
            div.style.position = "absolute";
            div.style.left = pct(first, this.colCount);
            div.style.width = pct(last - first + 1, this.colCount);
            div.style.top = row.top + "px";
            div.style.height = row.height + "px";
            div.style.pointerEvents = "none";
            div.style.zIndex = 4;
            div.style.boxSizing = "border-box";
            this.body.appendChild(div);
            divs.push(div);
        }
        return divs;
    };

    M._removeDivs = function(divs) {
        for (var i = 0; divs && i < divs.length; i++) {
            if (divs[i].parentNode) {
                divs[i].parentNode.removeChild(divs[i]);
            }
        }
    };

    M._drawSelection = function() {
        var s = this.selection;
        this._removeDivs(s.divs);
        s.divs = this._overlay(D.parse(s.start), D.parse(s.end), this._cls("_selection"));
        for (var i = 0; !this.cssOnly && i < s.divs.length; i++) {
            s.divs[i].style.backgroundColor = "rgba(51, 102, 204, 0.25)";
        }
    };

    M._clearSelection = function() {
        if (this.selection) {
            this._removeDivs(this.selection.divs);
        }
        this.selection = null;
    };

    M._select = function(cellA, cellB) {
        var a = cellA.start < cellB.start ? cellA : cellB;
        var b = a === cellA ? cellB : cellA;
        this._clearSelection();
        this.selection = { start: D.format(a.start), end: D.format(b.end), isSelection: true, calendar: this };
        this._drawSelection();
    };

    // ---- mouse

    // the drawn part or header under the mouse
    M._target = function(ev) {
        var t = {};
        for (var el = ev.target; el && el !== this.main; el = el.parentNode) {
            if (el._dpResize && !t.resize) {
                t.resize = el._dpResize;
            }
            if (el._dpEvent) {
                t.e = el._dpEvent;
                return t;
            }
            if (el._dpHeader != null) {
                t.header = el._dpHeader;
                return t;
            }
        }
        return t;
    };

    // the cell under the mouse; clamp keeps it inside the grid
    M._cellAt = function(ev, clamp) {
        if (!this.body) {
            return null;
        }
        var abs = DayPilot.abs(this.body);
        var x = ev.pageX - abs.x;
        var y = ev.pageY - abs.y;
        if (!clamp && (x < 0 || y < 0 || x >= abs.w || y >= abs.h)) {
            return null;
        }
        var col = Math.min(Math.max(Math.floor(x / (abs.w / this.colCount)), 0), this.colCount - 1);
        var row = this.rows.length - 1;
        for (var r = 0; r < this.rows.length; r++) {
            if (y < this.rows[r].top + this.rows[r].height) {
                row = r;
                break;
            }
        }
        return this.rows[row].cells[col];
    };

    M._onMouseDown = function(ev) {
        this._autoRefreshCount = 0;
        window.clearTimeout(this._selectTimer);
        if (ev.button !== 0) {
            return;
        }
        var t = this._target(ev);
        if (t.header != null) {
            return;
        }
        if (t.e) {
            ev.preventDefault();
            if (t.resize && this.eventResizeHandling !== "Disabled") {
                this._drag = { type: t.resize, e: t.e, active: true };
            }
            else if (this.eventMoveHandling !== "Disabled") {
                this._drag = { type: "move", e: t.e, from: this._cellAt(ev, true), x: ev.pageX, y: ev.pageY, active: false };
            }
            return;
        }
        var cell = this._cellAt(ev, false);
        if (!cell || this.timeRangeSelectedHandling === "Disabled") {
            return;
        }
        ev.preventDefault();
        this._selecting = { anchor: cell, current: cell, moved: false };
        this._select(cell, cell);
    };

    M._onMouseMove = function(ev) {
        var drag = this._drag;
        if (drag) {
            if (!drag.active && Math.abs(ev.pageX - drag.x) + Math.abs(ev.pageY - drag.y) > 3) {
                drag.active = true;
            }
            if (drag.active) {
                var bubble = this.bubble ? window[this.bubble] : null;
                if (bubble) {
                    bubble.hideOnMouseOut();
                }
                this._dragTo(this._cellAt(ev, true));
            }
            return;
        }
        var s = this._selecting;
        if (s) {
            var cell = this._cellAt(ev, true);
            if (cell !== s.current) {
                s.current = cell;
                s.moved = true;
                this._select(s.anchor, cell);
            }
        }
    };

    // the new start and end of the dragged event over a cell
    M._dragTo = function(cell) {
        var drag = this._drag;
        var ev = drag.e.part.ev;
        var start = ev.start;
        var end = ev.end;
        if (drag.type === "move") {
            var delta = D.daysBetween(drag.from.start, cell.start);
            start = D.addDays(ev.start, delta);
            end = D.addDays(ev.end, delta);
        }
        else if (drag.type === "start") {
            var s = D.addDays(ev.start, D.daysBetween(ev.start, cell.start));
            if (s < ev.end) {
                start = s;
            }
        }
        else {
            var lastDay = ev.end > ev.start ? ev.end - 1 : ev.end;
            var e = D.addDays(ev.end, D.daysBetween(lastDay, cell.start));
            if (e > ev.start) {
                end = e;
            }
        }
        drag.newStart = start;
        drag.newEnd = end;
        this._removeDivs(drag.shadow);
        drag.shadow = this._overlay(start, end === start ? end + 1 : end, this._cls("_shadow"));
        for (var i = 0; !this.cssOnly && i < drag.shadow.length; i++) {
            if (this.shadow === "Fill") {
                drag.shadow[i].style.backgroundColor = "rgba(128, 128, 128, 0.4)";
            }
            else {
                drag.shadow[i].style.border = "2px dashed " + this.eventBorderColor;
            }
        }
    };

    M._onMouseUp = function(ev) {
        var self = this;
        var drag = this._drag;
        if (drag) {
            this._drag = null;
            if (!drag.active) {
                return;
            }
            this._removeDivs(drag.shadow);
            this._suppressClick = true;
            window.setTimeout(function() { self._suppressClick = false; }, 0);
            var ev0 = drag.e.part.ev;
            if (drag.newStart == null || (drag.newStart === ev0.start && drag.newEnd === ev0.end)) {
                return;
            }
            var e = drag.e;
            var newStart = D.format(drag.newStart);
            var newEnd = D.format(drag.newEnd);
            var move = drag.type === "move";
            var handling = move ? this.eventMoveHandling : this.eventResizeHandling;
            if (handling === "Notify") {
                e.data.Start = newStart;
                e.data.End = newEnd;
                this._draw(null);
            }
            this._fire(handling, move ? "EventMove" : "EventResize", { e: e.toJSON(), newStart: newStart, newEnd: newEnd },
                move ? this.eventMoveJavaScript : this.eventResizeJavaScript, ["e", "newStart", "newEnd"], [e, newStart, newEnd]);
            return;
        }
        var s = this._selecting;
        if (s) {
            this._selecting = null;
            var fire = function() { self._timeRangeSelected(); };
            if (!s.moved && this.timeRangeDoubleClickHandling !== "Disabled") {
                this._selectTimer = window.setTimeout(fire, 300);
            }
            else {
                fire();
            }
        }
    };

    M._timeRangeSelected = function() {
        var s = this.selection;
        if (!s) {
            return;
        }
        var h = this.timeRangeSelectedHandling;
        if (h === "JavaScript") {
            DayPilot.exec(this.timeRangeSelectedJavaScript, ["start", "end"], [s.start, s.end], this);
            this._clearSelection();
        }
        else {
            this._fire(h, "TimeRangeSelected", { start: s.start, end: s.end });
        }
    };

    M._onClick = function(ev) {
        if (this._suppressClick) {
            return;
        }
        var self = this;
        var t = this._target(ev);
        if (t.header != null) {
            this._fire(this.headerClickHandling, "HeaderClick", { day: t.header }, this.headerClickJavaScript, ["day"], [t.header]);
            return;
        }
        if (!t.e) {
            return;
        }
        var e = t.e;
        var multi = this.allowMultiSelect && (ev.ctrlKey || ev.metaKey);
        var click = function() { self._eventClick(e, multi); };
        if (this.eventDoubleClickHandling !== "Disabled") {
            window.clearTimeout(this._clickTimer);
            this._clickTimer = window.setTimeout(click, 300);
        }
        else {
            click();
        }
    };

    M._eventClick = function(e, multi) {
        if (this.eventClickHandling === "Select") {
            this._selectEvent(e, multi);
            return;
        }
        this._fire(this.eventClickHandling, "EventClick", { e: e.toJSON() }, this.eventClickJavaScript, ["e"], [e]);
    };

    // Select: a click selects the event alone, Ctrl+click adds or removes it
    M._selectEvent = function(e, multi) {
        var selected = this._isSelected(e);
        var change = multi && selected ? "deselected" : "selected";
        if (multi) {
            if (selected) {
                var rest = [];
                for (var i = 0; i < this.selectedEvents.length; i++) {
                    var s = this.selectedEvents[i];
                    if (!(s.value === e.value() && (s.value != null || s.start === e.start()))) {
                        rest.push(s);
                    }
                }
                this.selectedEvents = rest;
            }
            else {
                this.selectedEvents.push(e.toJSON());
            }
        }
        else {
            this.selectedEvents = [e.toJSON()];
        }
        this._markSelected();
        this._fire(this.eventSelectHandling, "EventSelect", { e: e.toJSON(), change: change }, this.eventSelectJavaScript, ["e"], [e]);
    };

    M._onDblClick = function(ev) {
        var t = this._target(ev);
        if (t.e) {
            window.clearTimeout(this._clickTimer);
            this._fire(this.eventDoubleClickHandling, "EventDoubleClick", { e: t.e.toJSON() }, this.eventDoubleClickJavaScript, ["e"], [t.e]);
            return;
        }
        var cell = t.header == null ? this._cellAt(ev, false) : null;
        if (!cell || this.timeRangeDoubleClickHandling === "Disabled") {
            return;
        }
        window.clearTimeout(this._selectTimer);
        var s = this.selection;
        var inside = s && cell.start >= D.parse(s.start) && cell.end <= D.parse(s.end);
        var start = inside ? s.start : D.format(cell.start);
        var end = inside ? s.end : D.format(cell.end);
        this._fire(this.timeRangeDoubleClickHandling, "TimeRangeDoubleClick", { start: start, end: end }, this.timeRangeDoubleClickJavaScript, ["start", "end"], [start, end]);
    };

    M._onContextMenu = function(ev) {
        var t = this._target(ev);
        var menu;
        if (t.e) {
            var e = t.e;
            var h = this.eventRightClickHandling;
            ev.preventDefault();
            if (h === "ContextMenu") {
                menu = window[e.data.ContextMenu || this.contextMenu];
                if (menu) {
                    menu.show(e, ev);
                }
            }
            else {
                this._fire(h, "EventRightClick", e.toJSON(), this.eventRightClickJavaScript, ["e"], [e]);
            }
            return;
        }
        var cell = t.header == null ? this._cellAt(ev, false) : null;
        menu = this.contextMenuSelection ? window[this.contextMenuSelection] : null;
        if (!cell || !menu) {
            return;
        }
        ev.preventDefault();
        var s = this.selection;
        if (!s || cell.start < D.parse(s.start) || cell.end > D.parse(s.end)) {
            this._select(cell, cell);
        }
        menu.show(this.selection, ev);
    };

})();
