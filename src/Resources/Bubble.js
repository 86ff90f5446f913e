/* Bubble (rich tooltip) of DayPilotBubble. DayPilotBubble's init script creates the object and sets its fields. */
var DayPilot = window.DayPilot || {};
window.DayPilot = DayPilot;

(function() {

    DayPilot.Bubble = function() {
        // Set by the init script.
        this.uniqueID = null;
        this.cssClassPrefix = null;
        this.cssOnly = false;
        this.clientObjectName = null;
        this.corners = "Regular";
        this.showLoadingLabel = true;
        this.loadingText = "Loading...";
        this.useShadow = true;
        this.position = "EventTop";
        this.showAfter = 500;
        this.hideAfter = 500;
        this.zIndex = 10;
        this.width = null;
        this.border = null;
        this.backgroundColor = "#FFFFFF";

        this.div = null;
        this.source = null;     // the event the bubble is for (shown or waiting to be shown)
        this.mouse = null;      // page position of the mouse when the event was entered
        this.showTimeout = null;
        this.hideTimeout = null;
        this.request = 0;       // numbers the content requests; a late answer for an older one is dropped
    };

    // The month calls this on mouseover of an event (e.div is its element).
    DayPilot.Bubble.prototype.showEvent = function(e, ev) {
        clearTimeout(this.hideTimeout);
        if (this.source && this.source.div === e.div) {
            return;
        }
        this.hide();
        this.source = e;
        this.mouse = ev ? { x: ev.pageX, y: ev.pageY } : null;
        var bubble = this;
        this.showTimeout = setTimeout(function() { bubble.load(); }, parseInt(this.showAfter, 10));
    };

    // The month calls this on mouseout of an event; the bubble's own mouseleave does the same.
    // A bubble not shown yet is dropped at once; a shown one hides after hideAfter ms unless the
    // mouse comes back to the event or enters the bubble.
    DayPilot.Bubble.prototype.hideOnMouseOut = function() {
        if (!this.div) {
            this.hide();
            return;
        }
        clearTimeout(this.hideTimeout);
        var bubble = this;
        this.hideTimeout = setTimeout(function() { bubble.hide(); }, parseInt(this.hideAfter, 10));
    };

    DayPilot.Bubble.prototype.load = function() {
        var e = this.source;
        if (e.data && e.data.StaticBubbleHTML) {
            this.display(e.data.StaticBubbleHTML);
            return;
        }
        if (this.showLoadingLabel) {
            this.display(this.loadingText);
        }
        var bubble = this;
        var request = ++this.request;
        WebForm_DoCallback(this.uniqueID, JSON.stringify({ type: "Event", e: e.toJSON() }), function(result) {
            if (request === bubble.request && bubble.source === e) {
                bubble.display(result);
            }
        }, null, function(err) {
            if (request === bubble.request) {
                bubble.hide();
            }
        }, true);
    };

    DayPilot.Bubble.prototype.display = function(html) {
        var bubble = this;
        if (!this.div) {
            var div = document.createElement("div");
            div.style.position = "absolute";
            div.style.zIndex = this.zIndex;
            if (this.cssClassPrefix) {
                div.className = this.cssClassPrefix + "_main";
            }
            if (!this.cssOnly) {
                if (this.width) {
                    div.style.width = this.width;
                }
                if (this.border) {
                    div.style.border = this.border;
                }
                div.style.backgroundColor = this.backgroundColor;
                div.style.padding = "4px";
                div.style.cursor = "default";
                div.style.fontFamily = "Tahoma, Arial, sans-serif";
                div.style.fontSize = "8pt";
                if (this.useShadow) {
                    div.style.boxShadow = "2px 2px 4px rgba(0, 0, 0, 0.4)";
                }
                if (this.corners === "Rounded") {
                    div.style.borderRadius = "5px";
                }
            }
            div.onmouseenter = function() { clearTimeout(bubble.hideTimeout); };
            div.onmouseleave = function() { bubble.hideOnMouseOut(); };
            document.body.appendChild(div);
            this.div = div;
        }
        this.div.innerHTML = html;
        this.place();
    };

    // EventTop: above the event's element, or below it when there is no room above.
    // Mouse: just below the mouse position.
    DayPilot.Bubble.prototype.place = function() {
        // Measured at the page's top left corner, so the size does not depend on the old place.
        this.div.style.left = "0px";
        this.div.style.top = "0px";
        var scrollX = window.pageXOffset;
        var scrollY = window.pageYOffset;
        var left, top;
        if (this.position === "Mouse" && this.mouse) {
            left = this.mouse.x;
            top = this.mouse.y + 15;
        }
        else {
            var r = this.source.div.getBoundingClientRect();
            left = r.left + scrollX;
            top = r.top + scrollY - this.div.offsetHeight - 2;
            if (top < scrollY) {
                top = r.bottom + scrollY + 2;
            }
        }
        var maxLeft = scrollX + document.documentElement.clientWidth - this.div.offsetWidth;
        if (left > maxLeft) {
            left = Math.max(scrollX, maxLeft);
        }
        this.div.style.left = left + "px";
        this.div.style.top = top + "px";
    };

    DayPilot.Bubble.prototype.hide = function() {
        clearTimeout(this.showTimeout);
        clearTimeout(this.hideTimeout);
        this.request++;
        if (this.div && this.div.parentNode) {
            this.div.parentNode.removeChild(this.div);
        }
        this.div = null;
        this.source = null;
    };

})();
