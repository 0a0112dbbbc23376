<%@ Page Title="Объявление" Language="C#" MasterPageFile="~/Pages/Site.Master" AutoEventWireup="true" CodeBehind="Adv.aspx.cs" Inherits="LoseAndFind.Adv" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <form id="advForm" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <header>
            <a href="/Pages/Ads">Lose and Find</a>
            <asp:LinkButton ID="LinkButtonAd" runat="server" OnClick="LinkButtonAd_Click">Подать объявление</asp:LinkButton>
            <ul id="ulAuthorization" runat="server">
                <li><a href="/Pages/Authorization" onclick="return logIn();">Войти</a></li>
                <li><a href="/Pages/Registration">Регистрация</a></li>
            </ul>
            <a id="imageAClient" runat="server" href="/Pages/Settings.aspx"><asp:Image ID="imgClient" runat="server" CssClass="client" AlternateText="Аккаунт" /></a>
        </header>
        <asp:Label ID="lblCloseAdv" runat="server" Text="Объявление в архиве" />
        <h2><asp:Label ID="lblLoseOrFind" runat="server" /></h2>
        <h1><asp:Label ID="lblTitleAnimal" runat="server" /></h1>
        <asp:Image ID="imgAnimal" runat="server" CssClass="adv-image-animal" Width="300" />
        <p>Опубликовано: <asp:Label ID="lblDataPublicationValue" runat="server" /></p>
        <p>Адрес: <asp:Label ID="lblAddressValue" runat="server" /></p>
        <p><asp:Label ID="lblDescription" runat="server" /></p>
        <p>Вид: <asp:Label ID="lblTypeValue" runat="server" /></p>
        <p>Порода: <asp:Label ID="lblBreedValue" runat="server" /></p>
        <p>Окрас: <asp:Label ID="lblColorValue" runat="server" /></p>
        <p>Шерсть: <asp:Label ID="lblMaleValue" runat="server" /></p>
        <p>Чипирован: <asp:Label ID="lblIsChippingValue" runat="server" /></p>
        <p>Кастрирован: <asp:Label ID="lblIsCastratedValue" runat="server" /></p>
        <p>Ошейник: <asp:Label ID="lblIsCollarValue" runat="server" /></p>
        <div id="divCloseAndEditAd" runat="server">
            <asp:Button ID="btnEditAdv" runat="server" Text="Редактировать" OnClick="EditAdv" />
            <asp:Button ID="btnCloseAdv" runat="server" Text="Снять с публикации" OnClick="CloseAdv" />
        </div>
        <div id="divBackAndDelete" runat="server">
            <asp:Button ID="btnBackAdv" runat="server" Text="Опубликовать снова" OnClick="BackAdv" />
            <asp:Button ID="btnDeleteAdv" runat="server" Text="Удалить навсегда" OnClick="DeleteAdv" />
        </div>
        <div id="divInfoAccount" runat="server">
            <asp:Image ID="imgAClient" runat="server" CssClass="client" />
            <asp:Label ID="lblTitleName" runat="server" />
            <asp:Label ID="lblTypeUser" runat="server" />
            <asp:Label ID="lblDataPublicationYear" runat="server" />
            <asp:Label ID="lblPhoneNumber" runat="server" />
        </div>
        <footer>
            <ul id="ulAuthorizationFooter" runat="server" visible="false">
                <li><a href="/Pages/Authorization" onclick="return logIn();">Войти</a></li>
                <li><a href="/Pages/Registration">Регистрация</a></li>
            </ul>
            <div id="imageAClientFooter" runat="server" visible="false">
                <a href="/Pages/Settings.aspx"><asp:Image ID="imgClientFooter" runat="server" CssClass="client" AlternateText="Аккаунт" /></a>
            </div>
        </footer>
    </form>
    <script>
        // после входа вернуться к этому объявлению
        function logIn() {
            fetch('Adv.aspx/btnChangeValueOfPage', { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: '{}' })
                .then(function () { window.location.href = '/Pages/Authorization'; });
            return false;
        }
    </script>
</asp:Content>
