/* Context menu of DayPilotMenu. JsInitMenu creates the object and sets its fields. */
var DayPilot = window.DayPilot || {};
window.DayPilot = DayPilot;

(function() {

    // The menu now open (one at a time on a page).
    var active = null;

    DayPilot.Menu = function() {
        // Set by JsInitMenu's config script.
        this.items = [];
        this.cssClassPrefix = null;
        this.zIndex = 10;
        this.useShadow = true;
        this.showMenuTitle = false;
        this.menuTitle = null;

        this.div = null;
        this.target = null;
    };

    // target: a month event (e.calendar is the month) or a selection {start, end, isSelection: true, calendar}.
    // ev: the mouse event; the menu opens at its page position.
    DayPilot.Menu.prototype.show = function(target, ev) {
        if (active) {
            active.hide();
        }
        var prefix = this.cssClassPrefix;
        this.target = target;

        var div = document.createElement("div");
        div.style.position = "absolute";
        div.style.left = ev.pageX + "px";
        div.style.top = ev.pageY + "px";
        div.style.zIndex = this.zIndex;
        // With a CSS class prefix the classes style the menu; without one, inline styles do.
        if (prefix) {
            div.className = prefix + "_main";
        }
        else {
            div.style.backgroundColor = "#FFFFFF";
            div.style.border = "1px solid #ACA899";
            div.style.fontFamily = "Tahoma, Arial, sans-serif";
            div.style.fontSize = "8pt";
            div.style.padding = "1px";
            div.style.minWidth = "100px";
            div.style.cursor = "default";
            if (this.useShadow) {
                div.style.boxShadow = "2px 2px 4px rgba(0, 0, 0, 0.4)";
            }
        }
        div.oncontextmenu = function() { return false; };

        if (this.showMenuTitle) {
            var title = document.createElement("div");
            title.innerHTML = this.menuTitle;
            if (prefix) {
                title.className = prefix + "_title";
            }
            else {
                title.style.backgroundColor = "#ECE9D8";
                title.style.fontWeight = "bold";
                title.style.padding = "2px 6px";
            }
            div.appendChild(title);
        }

        for (var i = 0; i < this.items.length; i++) {
            div.appendChild(this.createItem(this.items[i]));
        }

        document.body.appendChild(div);
        this.div = div;
        active = this;
    };

    DayPilot.Menu.prototype.createItem = function(item) {
        var menu = this;
        var prefix = this.cssClassPrefix;
        var div = document.createElement("div");
        div.innerHTML = item.text;
        if (prefix) {
            div.className = prefix + "_item";
        }
        else {
            div.style.padding = "3px 6px";
            div.style.color = "#2859AB";
            div.onmouseover = function() { div.style.backgroundColor = "#DCE6F4"; };
            div.onmouseout = function() { div.style.backgroundColor = ""; };
        }
        div.onclick = function() {
            var target = menu.target;
            menu.hide();
            menu.execute(item, target);
        };
        return div;
    };

    // JavaScript runs the item's code with e (the target) and command; PostBack and CallBack
    // make the target's calendar send EventMenuClick or TimeRangeMenuClick.
    DayPilot.Menu.prototype.execute = function(item, target) {
        if (item.action === "PostBack" || item.action === "CallBack") {
            if (target.isSelection) {
                target.calendar.timeRangeMenuClick(target, item.command, item.action);
            }
            else {
                target.calendar.eventMenuClick(target, item.command, item.action);
            }
            return;
        }
        if (item.javaScript) {
            (new Function("e", "command", item.javaScript))(target, item.command);
        }
    };

    DayPilot.Menu.prototype.hide = function() {
        if (this.div && this.div.parentNode) {
            this.div.parentNode.removeChild(this.div);
        }
        this.div = null;
        if (active === this) {
            active = null;
        }
    };

    // A mouse button pressed outside the open menu, or Escape, closes it.
    document.addEventListener("mousedown", function(ev) {
        if (active && !active.div.contains(ev.target)) {
            active.hide();
        }
    }, false);

    document.addEventListener("keydown", function(ev) {
        if (active && (ev.keyCode === 27)) {
            active.hide();
        }
    }, false);

})();
