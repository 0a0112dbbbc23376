<%@ Page Title="Объявления" Language="C#" MasterPageFile="~/Pages/Site.Master" AutoEventWireup="true" CodeBehind="Ads.aspx.cs" Inherits="LoseAndFind.Ads" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <form id="adsForm" runat="server">
        <header>
            <a href="/Pages/Ads">Lose and Find</a>
            <asp:LinkButton ID="LinkButtonAd" runat="server" OnClick="LinkButtonAd_Click">Подать объявление</asp:LinkButton>
            <ul id="ulAuthorization" runat="server">
                <li><a href="/Pages/Authorization">Войти</a></li>
                <li><a href="/Pages/Registration">Регистрация</a></li>
            </ul>
            <a id="imageAClient" runat="server" href="/Pages/Settings.aspx"><asp:Image ID="imgClient" runat="server" CssClass="client" AlternateText="Аккаунт" /></a>
        </header>
        <h1>Объявления</h1>
        <div class="ads">
            <asp:Repeater ID="AdsRepeater" runat="server" OnItemDataBound="AdsRepeater_ItemDataBound">
                <ItemTemplate>
                    <div class="ad">
                        <a href='<%# "/Pages/Adv?advertisementId=" + Eval("id") %>'>
                            <asp:Image ID="imgAnimal" runat="server" />
                            <h3><%# Server.HtmlEncode((string)Eval("title")) %></h3>
                        </a>
                        <div><%# Server.HtmlEncode((string)Eval("town")) %></div>
                        <div><%# LoseAndFind.Adv.FormatPublishDateToMinute((DateTime)Eval("dataPublication")) %></div>
                        <button id="btnAddInLikes" runat="server" type="button" class="heart" onclick="toggleLike(this)"></button>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </div>
        <footer>
            <ul id="ulAuthorizationFooter" runat="server" visible="false">
                <li><a href="/Pages/Authorization">Войти</a></li>
                <li><a href="/Pages/Registration">Регистрация</a></li>
            </ul>
            <div id="imageAClientFooter" runat="server" visible="false">
                <a href="/Pages/Settings.aspx"><asp:Image ID="imgClientFooter" runat="server" CssClass="client" AlternateText="Аккаунт" /></a>
            </div>
        </footer>
    </form>
    <script src="/Scripts/likes.js"></script>
</asp:Content>
