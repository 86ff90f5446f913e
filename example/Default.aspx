<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="ExamplePage" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Calendar example</title>
</head>
<body style="font-family: Tahoma, sans-serif; font-size: 10pt">
<form id="form1" runat="server">
    <p>
        <a href="javascript:DayPilotMonth1.commandCallBack('previous')">&laquo; Previous month</a> |
        <a href="javascript:DayPilotMonth1.commandCallBack('today')">Today</a> |
        <a href="javascript:DayPilotMonth1.commandCallBack('next')">Next month &raquo;</a> |
        <asp:LinkButton ID="ExportButton" runat="server" Text="Download PNG" OnClick="ExportButton_Click" />
        <asp:Label ID="Info" runat="server" />
    </p>

    <DayPilot:DayPilotMonth ID="DayPilotMonth1" runat="server"
        DataStartField="start" DataEndField="end" DataTextField="name" DataValueField="id"
        DataTagFields="color" DataRecurrenceField="recurrence" EventSortExpression="name asc"
        ContextMenuID="EventMenu" ContextMenuSelectionID="SelectionMenu" BubbleID="Bubble1"
        EventClickHandling="Select" EventSelectHandling="CallBack" EventDoubleClickHandling="PostBack"
        EventMoveHandling="CallBack" EventResizeHandling="CallBack" TimeRangeSelectedHandling="CallBack"
        TimeRangeDoubleClickHandling="CallBack" HeaderClickHandling="CallBack"
        RecurrentEventImage="~/recurring.svg" RecurrentEventExceptionImage="~/recurring-exception.svg"
        AutoRefreshEnabled="true" AutoRefreshInterval="60" Width="100%"
        OnEventClick="DayPilotMonth1_EventClick" OnEventDoubleClick="DayPilotMonth1_EventDoubleClick"
        OnEventRightClick="DayPilotMonth1_EventRightClick" OnEventSelect="DayPilotMonth1_EventSelect"
        OnEventMove="DayPilotMonth1_EventMove" OnEventResize="DayPilotMonth1_EventResize"
        OnEventMenuClick="DayPilotMonth1_EventMenuClick" OnTimeRangeSelected="DayPilotMonth1_TimeRangeSelected"
        OnTimeRangeDoubleClick="DayPilotMonth1_TimeRangeDoubleClick" OnTimeRangeMenuClick="DayPilotMonth1_TimeRangeMenuClick"
        OnHeaderClick="DayPilotMonth1_HeaderClick" OnCommand="DayPilotMonth1_Command"
        OnBeforeEventRender="DayPilotMonth1_BeforeEventRender" OnBeforeCellRender="DayPilotMonth1_BeforeCellRender"
        OnBeforeHeaderRender="DayPilotMonth1_BeforeHeaderRender" />

    <DayPilot:DayPilotMenu ID="EventMenu" runat="server">
        <DayPilot:MenuItem Text="Show the value" Action="JavaScript" JavaScript="alert('Event ' + e.value() + ': ' + e.text());" />
        <DayPilot:MenuItem Text="Mark done (PostBack)" Action="PostBack" Command="done" />
        <DayPilot:MenuItem Text="Delete" Action="CallBack" Command="delete" />
    </DayPilot:DayPilotMenu>

    <DayPilot:DayPilotMenu ID="SelectionMenu" runat="server">
        <DayPilot:MenuItem Text="Create an event here" Action="CallBack" Command="create" />
    </DayPilot:DayPilotMenu>

    <DayPilot:DayPilotBubble ID="Bubble1" runat="server" OnRenderEventBubble="Bubble1_RenderEventBubble" />
</form>
</body>
</html>
