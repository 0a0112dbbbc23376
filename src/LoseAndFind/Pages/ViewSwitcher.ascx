<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ViewSwitcher.ascx.cs" Inherits="LoseAndFind.ViewSwitcher" %>
<div id="viewSwitcher">
    <%= HttpUtility.HtmlEncode(CurrentView) %> | <a href="<%= HttpUtility.HtmlEncode(SwitchUrl) %>" data-ajax="false"><%= HttpUtility.HtmlEncode(AlternateView) %></a>
</div>
