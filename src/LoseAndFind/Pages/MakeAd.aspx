<%@ Page Title="Подать объявление" Language="C#" MasterPageFile="~/Pages/Site.Master" AutoEventWireup="true" CodeBehind="MakeAd.aspx.cs" Inherits="LoseAndFind.MakeAd" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <form id="MakeAdForm" runat="server" enctype="multipart/form-data">
        <header>
            <a href="/Pages/Ads">Lose and Find</a>
            <asp:LinkButton ID="LinkButtonAd" runat="server" OnClick="LinkButtonAd_Click">Подать объявление</asp:LinkButton>
            <ul id="ulAuthorization" runat="server">
                <li><a href="/Pages/Authorization">Войти</a></li>
                <li><a href="/Pages/Registration">Регистрация</a></li>
            </ul>
            <a id="imageAClient" runat="server" href="/Pages/Settings.aspx"><asp:Image ID="imgClient" runat="server" CssClass="client" AlternateText="Аккаунт" /></a>
        </header>
        <asp:Button ID="hiddenButton" runat="server" Style="display: none" OnClientClick="return false;" />
        <asp:HiddenField ID="hasCoordinatesChanged" runat="server" Value="false" />
        <h1>Объявление</h1>
        <p id="message"></p>
        <p><label id="lblTitle" runat="server">Заголовок</label> <asp:TextBox ID="tbTitle" runat="server" /></p>
        <p><label id="lblLoseOrFind" runat="server">Потерялся или нашёлся</label>
            <asp:DropDownList ID="ddlLoseOrFind" runat="server"><asp:ListItem>Выберите</asp:ListItem></asp:DropDownList></p>
        <p><label id="lblType" runat="server">Вид</label>
            <asp:DropDownList ID="ddlType" runat="server" onchange="loadDropdowns()"><asp:ListItem>Выберите</asp:ListItem></asp:DropDownList></p>
        <p><label id="lblBreed" runat="server">Порода</label>
            <asp:DropDownList ID="ddlBreed" runat="server"><asp:ListItem>Выберите</asp:ListItem></asp:DropDownList></p>
        <p><label id="lblColor" runat="server">Окрас</label>
            <asp:DropDownList ID="ddlColor" runat="server"><asp:ListItem>Выберите</asp:ListItem></asp:DropDownList></p>
        <p><label id="lblMale" runat="server">Шерсть</label>
            <asp:DropDownList ID="ddlMale" runat="server"><asp:ListItem>Выберите</asp:ListItem></asp:DropDownList></p>
        <p><asp:CheckBox ID="cbIsChipping" runat="server" Text="Чипирован" />
            <asp:CheckBox ID="cbIsCollar" runat="server" Text="Есть ошейник" />
            <asp:CheckBox ID="cbIsCastrated" runat="server" Text="Кастрирован" /></p>
        <p><label id="lblImage" runat="server">Фото</label> <asp:FileUpload ID="fileUpload" runat="server" accept="image/*" />
            <asp:Image ID="imgAnimalChange" runat="server" Width="150" /></p>
        <p><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" placeholder="Описание" /></p>
        <p><label id="lblAddress" runat="server">Адрес: город, район, улица, дом</label> <asp:TextBox ID="tbAddress" runat="server" /></p>
        <asp:Button ID="btnMakeAd" runat="server" Text="Опубликовать" OnClientClick="send('UploadFile'); return false;" />
        <asp:Button ID="btnSaveChanges" runat="server" Text="Сохранить изменения" OnClientClick="send('SaveChangesAdv'); return false;" />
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
    <script>
        var ids = {
            tbTitle: '<%= tbTitle.ClientID %>', txtDescription: '<%= txtDescription.ClientID %>', tbAddress: '<%= tbAddress.ClientID %>',
            ddlLoseOrFind: '<%= ddlLoseOrFind.ClientID %>', ddlType: '<%= ddlType.ClientID %>', ddlBreed: '<%= ddlBreed.ClientID %>',
            ddlColor: '<%= ddlColor.ClientID %>', ddlMale: '<%= ddlMale.ClientID %>', cbIsChipping: '<%= cbIsChipping.ClientID %>',
            cbIsCollar: '<%= cbIsCollar.ClientID %>', cbIsCastrated: '<%= cbIsCastrated.ClientID %>', fileUpload: '<%= fileUpload.ClientID %>'
        };
        function el(name) { return document.getElementById(ids[name]); }
        function fill(name, items) {
            var list = el(name);
            list.length = 1; // после первого пункта-подсказки
            items.forEach(function (item) { list.add(new Option(item.title, item.value || item.title)); });
        }
        function loadDropdowns() {
            fetch('MakeAd.aspx/GetDropdownData', { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify({ type: el('ddlType').selectedIndex }) })
                .then(function (r) { return r.json(); }).then(function (r) {
                    fill('ddlBreed', r.d.ddl);
                    fill('ddlColor', r.d.colorValueTitle);
                    fill('ddlMale', r.d.maleValueTitles);
                });
        }
        function send(method) {
            var data = new FormData();
            ['tbTitle', 'txtDescription', 'tbAddress'].forEach(function (name) { data.append(name, el(name).value); });
            ['ddlLoseOrFind', 'ddlType', 'ddlBreed', 'ddlColor', 'ddlMale'].forEach(function (name) { data.append(name, el(name).selectedIndex); });
            ['cbIsChipping', 'cbIsCollar', 'cbIsCastrated'].forEach(function (name) { data.append(name, el(name).checked); });
            var photo = el('fileUpload').files[0];
            if (photo) data.append('fileUpload', photo);
            fetch('MakeAd.aspx/' + method, { method: 'POST', body: data }).then(function (r) {
                if (!r.ok) throw new Error(r.status);
                window.location.href = method === 'UploadFile' ? '/Pages/Settings.aspx?section=divMyAds'
                    : '/Pages/Adv?advertisementId=<%= LoseAndFind.Pages.Helper.advertisementId %>';
            }).catch(function () {
                document.getElementById('message').textContent = 'Объявление не сохранено: проверьте, что выбрано фото и заполнены поля';
            });
        }
    </script>
</asp:Content>
