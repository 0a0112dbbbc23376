<%@ Page Title="Регистрация" Language="C#" MasterPageFile="~/Pages/Site.Master" AutoEventWireup="true" CodeBehind="Registration.aspx.cs" Inherits="LoseAndFind.Registration" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <form id="regForm" runat="server">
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
        <h1>Регистрация</h1>
        <p id="message"></p>
        <div id="divCheckReg" runat="server">
            <label id="lblLoginReg" runat="server">Электронная почта</label>
            <asp:TextBox ID="loginReg" runat="server" TextMode="Email" />
            <label id="lblPasswordReg" runat="server">Пароль</label>
            <asp:TextBox ID="passwordReg" runat="server" TextMode="Password" />
            <label id="lblPasswordConfirmReg" runat="server">Повторите пароль</label>
            <asp:TextBox ID="passwordConfirmReg" runat="server" TextMode="Password" />
            <asp:Button ID="btnR" runat="server" Text="Продолжить" OnClientClick="sendCode(); return false;" />
            <asp:Button ID="btnA" runat="server" Text="Уже есть аккаунт" OnClick="Auth" />
        </div>
        <asp:Panel ID="divCheckRegSecond" runat="server" Style="display: none">
            <label id="lblCorrectCode" runat="server">Код из письма</label>
            <asp:TextBox ID="tbCode" runat="server" />
            <asp:Button ID="btnCheckMailGood" runat="server" Text="Проверить" OnClientClick="checkCode(); return false;" />
        </asp:Panel>
        <div id="divCheckRegFirst" runat="server" style="display: none">
            <label id="lblNameReg" runat="server">Имя</label>
            <asp:TextBox ID="tbNameReg" runat="server" />
            <label id="lblNumberPhone" runat="server">Телефон</label>
            <asp:TextBox ID="tbNumberPhone" runat="server" TextMode="Phone" />
            <label id="lblTypeUser" runat="server">Кто вы</label>
            <asp:DropDownList ID="cbTypeUser" runat="server" />
            <asp:Button ID="btnReg" runat="server" Text="Зарегистрироваться" OnClick="Reg" />
            <asp:Button ID="btnRegHide" runat="server" Text="Зарегистрироваться" Enabled="false" Style="display: none" />
            <asp:Button ID="btnAuth" runat="server" Text="Войти" OnClick="Auth" />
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
    <script>
        function callPage(method, args) {
            return fetch('Registration.aspx/' + method, { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(args) })
                .then(function (r) { return r.json(); }).then(function (r) { return r.d; });
        }
        function el(id) { return document.getElementById(id); }
        function say(text) { el('message').textContent = text; }
        function sendCode() {
            var login = el('<%= loginReg.ClientID %>').value;
            if (el('<%= passwordReg.ClientID %>').value === '' || el('<%= passwordReg.ClientID %>').value !== el('<%= passwordConfirmReg.ClientID %>').value) {
                say('Пароли не совпадают'); return;
            }
            callPage('CheckRegSecond', { loginReg: login }).then(function (answer) {
                if (answer === null) {
                    say('Код подтверждения отправлен на ' + login);
                    el('<%= divCheckReg.ClientID %>').style.display = 'none';
                    el('<%= divCheckRegSecond.ClientID %>').style.display = '';
                } else if (answer === '') {
                    say('Пользователь с такой почтой уже зарегистрирован');
                } else {
                    say(answer);
                }
            });
        }
        function checkCode() {
            callPage('btnCheckMail_Click', { loginReg: el('<%= loginReg.ClientID %>').value, tbCode: el('<%= tbCode.ClientID %>').value }).then(function (ok) {
                if (!ok) { say('Неверный код'); return; }
                say('Почта подтверждена');
                el('<%= divCheckRegSecond.ClientID %>').style.display = 'none';
                el('<%= divCheckRegFirst.ClientID %>').style.display = '';
            });
        }
    </script>
</asp:Content>
