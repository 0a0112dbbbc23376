<%@ Control Language="C#" AutoEventWireup="true" Inherits="LoseAndFind.ViewSwitcher" %>
<div id="viewSwitcher">
    <%= HttpUtility.HtmlEncode(CurrentView) %> | <a href="<%= HttpUtility.HtmlEncode(SwitchUrl) %>" data-ajax="false"><%= HttpUtility.HtmlEncode(AlternateView) %></a>
</div>
