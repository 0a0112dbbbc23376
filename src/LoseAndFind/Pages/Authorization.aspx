<%@ Page Title="Вход" Language="C#" MasterPageFile="~/Pages/Site.Master" AutoEventWireup="true" CodeBehind="Authorization.aspx.cs" Inherits="LoseAndFind.Authorization" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <form id="authForm" runat="server">
        <header>
            <a href="/Pages/Ads">Lose and Find</a>
            <asp:LinkButton ID="LinkButtonAd" runat="server" OnClick="LinkButtonAd_Click">Подать объявление</asp:LinkButton>
            <ul id="ulAuthorization" runat="server">
                <li><a href="/Pages/Authorization">Войти</a></li>
                <li><a href="/Pages/Registration">Регистрация</a></li>
            </ul>
            <a id="imageAClient" runat="server" href="/Pages/Settings.aspx"><asp:Image ID="imgClient" runat="server" CssClass="client" AlternateText="Аккаунт" /></a>
        </header>
        <h1>Вход</h1>
        <p id="message"></p>
        <div id="divAuth">
            <label>Электронная почта</label>
            <asp:TextBox ID="loginAuth" runat="server" TextMode="Email" />
            <label>Пароль</label>
            <asp:TextBox ID="passwordAuth" runat="server" TextMode="Password" />
            <asp:Button ID="btnEnter" runat="server" Text="Войти" OnClick="Enter" OnClientClick="return checkAuth(this);" />
            <asp:Button ID="btnReg" runat="server" Text="Регистрация" OnClick="Reg" />
            <button type="button" onclick="showRecovery()">Забыли пароль?</button>
        </div>
        <div id="divRecovery" style="display: none">
            <label>Электронная почта</label>
            <asp:TextBox ID="tbMail" runat="server" TextMode="Email" />
            <button type="button" onclick="sendCode()">Отправить код</button>
            <div id="divCode" style="display: none">
                <label>Код из письма</label>
                <asp:TextBox ID="tbCode" runat="server" />
                <button type="button" onclick="checkCode()">Проверить</button>
            </div>
            <div id="divNewPassword" style="display: none">
                <label>Новый пароль</label>
                <asp:TextBox ID="passwordReg" runat="server" TextMode="Password" />
                <label>Повторите пароль</label>
                <asp:TextBox ID="passwordConfirmReg" runat="server" TextMode="Password" />
                <button type="button" onclick="savePassword()">Сохранить</button>
            </div>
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
            return fetch('Authorization.aspx/' + method, { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(args) })
                .then(function (r) { return r.json(); }).then(function (r) { return r.d; });
        }
        function el(id) { return document.getElementById(id); }
        function say(text) { el('message').textContent = text; }
        var authChecked = false;
        function checkAuth(button) {
            if (authChecked) return true;
            callPage('CheckAuth', { loginAuth: el('<%= loginAuth.ClientID %>').value, passwordAuth: el('<%= passwordAuth.ClientID %>').value }).then(function (answer) {
                if (answer === '') { authChecked = true; button.click(); } else say(answer);
            });
            return false;
        }
        function showRecovery() {
            el('divAuth').style.display = 'none';
            el('divRecovery').style.display = '';
        }
        function sendCode() {
            callPage('CheckRegSecond', { tbMail: el('<%= tbMail.ClientID %>').value }).then(function (sent) {
                if (!sent) { say('Данный пользователь не зарегистрирован'); return; }
                say('Код подтверждения отправлен на почту');
                el('divCode').style.display = '';
            });
        }
        function checkCode() {
            callPage('btnCheckMail_Click', { tbMail: el('<%= tbMail.ClientID %>').value, tbCode: el('<%= tbCode.ClientID %>').value }).then(function (ok) {
                if (!ok) { say('Неверный код'); return; }
                say('Введите новый пароль');
                el('divCode').style.display = 'none';
                el('divNewPassword').style.display = '';
            });
        }
        function savePassword() {
            var password = el('<%= passwordReg.ClientID %>').value;
            if (password === '' || password !== el('<%= passwordConfirmReg.ClientID %>').value) { say('Пароли не совпадают'); return; }
            callPage('CheckNewPassword', { tbMail: el('<%= tbMail.ClientID %>').value, passwordReg: password }).then(function () {
                window.location.href = '/Pages/Ads';
            });
        }
    </script>
</asp:Content>
