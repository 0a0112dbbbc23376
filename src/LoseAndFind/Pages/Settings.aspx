<%@ Page Title="Аккаунт" Language="C#" MasterPageFile="~/Pages/Site.Master" AutoEventWireup="true" CodeBehind="Settings.aspx.cs" Inherits="LoseAndFind.Settings" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <form id="set" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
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
        <div>
            <asp:Image ID="imgClientAccount" runat="server" CssClass="client" />
            <asp:Label ID="lblNameAccount" runat="server" />
            <asp:Label ID="lblTypeUserAccount" runat="server" />
            <asp:Label ID="lblDataRegAccount" runat="server" />
        </div>
        <nav>
            <a href="?section=divProfile">Профиль</a>
            <a href="?section=divMyAds">Мои объявления</a>
            <a href="?section=divAdsInLikes">Избранное</a>
            <a href="?section=divSecurity">Безопасность</a>
        </nav>
        <p><asp:Label ID="message" runat="server" /></p>

        <div id="divProfile" class="section">
            <p>Имя: <asp:Label ID="lblNameSidebar" runat="server" />
                <asp:TextBox ID="tbNameSidebar" runat="server" Style="display: none" />
                <asp:ImageButton ID="btnChangeName" runat="server" AlternateText="Изменить" OnClientClick="changeName(); return false;" />
                <asp:ImageButton ID="btnSaveName" runat="server" AlternateText="Сохранить" Style="display: none" OnClientClick="saveName(); return false;" />
                <asp:ImageButton ID="btnCancelName" runat="server" AlternateText="Отмена" Style="display: none" OnClientClick="editing('Name', false); return false;" /></p>
            <p>Почта: <asp:Label ID="lblMailSidebar" runat="server" />
                <asp:TextBox ID="tbMailSidebar" runat="server" TextMode="Email" Style="display: none" />
                <asp:ImageButton ID="btnChangeMail" runat="server" AlternateText="Изменить" OnClientClick="changeMail(); return false;" />
                <asp:ImageButton ID="btnSaveMail" runat="server" AlternateText="Отправить код" Style="display: none" OnClientClick="saveMail(); return false;" />
                <asp:ImageButton ID="btnCancelMail" runat="server" AlternateText="Отмена" Style="display: none" OnClientClick="editing('Mail', false); return false;" /></p>
            <asp:Panel ID="divCheckRegSecond" runat="server" Style="display: none">
                <label id="lblCorrectCode" runat="server">Код из письма</label>
                <asp:TextBox ID="tbCode" runat="server" />
                <asp:Button ID="btnCheckMail" runat="server" Text="Проверить" OnClientClick="checkMail(); return false;" />
            </asp:Panel>
            <p>Телефон: <asp:Label ID="lblNumberPhone" runat="server" /></p>
            <p><asp:Label ID="lblTypeUserSidebar" runat="server" /></p>
            <p><asp:Label ID="lblIdSidebar" runat="server" /></p>
            <p><asp:Label ID="lblDateRegSidebar" runat="server" /></p>
            <p><asp:Image ID="imgClientChange" runat="server" CssClass="client" />
                <asp:FileUpload ID="fileUploadImp" runat="server" accept="image/*" />
                <asp:Button ID="btnSavePhotoClient" runat="server" Text="Сменить фото" OnClick="imgClientChange_Click" /></p>
            <h3>Помощь</h3>
            <p><asp:TextBox ID="tbHelp" runat="server" TextMode="Email" placeholder="Ваша почта" />
                <asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" placeholder="Вопрос, претензия или предложение" />
                <asp:Button ID="btnHelp" runat="server" Text="Отправить" OnClientClick="sendHelp(); return false;" />
                <asp:Label ID="lblHelpRed" runat="server" ForeColor="Red" /> <asp:Label ID="lblResultEnter" runat="server" /></p>
        </div>

        <div id="divMyAds" class="section">
            <h2>Мои объявления</h2>
            <div id="divMyAdsAttention" runat="server">У вас нет объявлений. <asp:Button ID="btnMakeAd" runat="server" Text="Подать объявление" OnClick="MakeAd_Click" /></div>
            <div class="ads">
                <asp:Repeater ID="MyAdsRepeater" runat="server" OnItemDataBound="MyAdsRepeater_ItemDataBound">
                    <ItemTemplate>
                        <a class="ad" href='<%# "/Pages/Adv?advertisementId=" + Eval("id") %>'><asp:Image ID="imgAnimal" runat="server" />
                            <h3><%# Server.HtmlEncode((string)Eval("title")) %></h3><%# FormatPublishDateToMinute((DateTime)Eval("dataPublication")) %></a>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <h2>Архив</h2>
            <div id="divMyArchivedAdsAttention" runat="server">В архиве нет объявлений.</div>
            <div class="ads">
                <asp:Repeater ID="ArchivedAdsRepeater" runat="server" OnItemDataBound="ArchivedAdsRepeater_ItemDataBound">
                    <ItemTemplate>
                        <a class="ad adinlike-deleted-opacity" href='<%# "/Pages/Adv?advertisementId=" + Eval("id") %>'><asp:Image ID="imgAnimal" runat="server" />
                            <h3><%# Server.HtmlEncode((string)Eval("title")) %></h3><%# FormatPublishDateToMinute((DateTime)Eval("dataPublication")) %></a>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
        </div>

        <div id="divAdsInLikes" class="section">
            <h2>Избранное</h2>
            <div id="divAdsInLikesAttention" runat="server">В избранном пусто. <asp:Button ID="btnAds" runat="server" Text="К объявлениям" OnClick="Ads_Click" /></div>
            <div class="ads">
                <asp:Repeater ID="AdsInLikeRepeater" runat="server" OnItemDataBound="AdsInLikeRepeater_ItemDataBound">
                    <ItemTemplate>
                        <div class="ad"><a href='<%# "/Pages/Adv?advertisementId=" + Eval("id") %>'><asp:Image ID="imgAnimal" runat="server" />
                            <h3><%# Server.HtmlEncode((string)Eval("title")) %></h3></a><%# FormatPublishDateToMinute((DateTime)Eval("dataPublication")) %>
                            <asp:Button ID="btnAddInLikes" runat="server" CssClass="heart" Style="background-image: url('/Resources/heartEmpty.png')" OnClientClick="toggleLike(this); return false;" /></div>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
        </div>

        <div id="divSecurity" class="section">
            <h2>Смена пароля</h2>
            <p><asp:TextBox ID="oldPasswordSett" runat="server" TextMode="Password" placeholder="Старый пароль" /> <asp:Label ID="lblOldPasswordSett" runat="server" ForeColor="Red" /></p>
            <p><asp:TextBox ID="newPasswordSett" runat="server" TextMode="Password" placeholder="Новый пароль" /> <asp:Label ID="lblNewPasswordSett" runat="server" ForeColor="Red" /></p>
            <p><asp:TextBox ID="newConfirmPasswordSett" runat="server" TextMode="Password" placeholder="Повторите пароль" /> <asp:Label ID="lblNewConfirmPasswordSett" runat="server" ForeColor="Red" /></p>
            <p><asp:Button ID="btnChangePassword" runat="server" Text="Сменить пароль" OnClientClick="changePassword(); return false;" /> <asp:Label ID="lblSaveOkSecuritySett" runat="server" /></p>
            <p><asp:Button ID="exitAccount" runat="server" Text="Выйти" OnClick="exitAccount_Click" />
                <asp:Button ID="deleteAccount" runat="server" Text="Удалить аккаунт" OnClick="deleteAccount_Click" OnClientClick="return confirm('Удалить аккаунт и все объявления?');" /></p>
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
    <script>
        var ids = {
            lblName: '<%= lblNameSidebar.ClientID %>', tbName: '<%= tbNameSidebar.ClientID %>', btnChangeName: '<%= btnChangeName.ClientID %>',
            btnSaveName: '<%= btnSaveName.ClientID %>', btnCancelName: '<%= btnCancelName.ClientID %>',
            lblMail: '<%= lblMailSidebar.ClientID %>', tbMail: '<%= tbMailSidebar.ClientID %>', btnChangeMail: '<%= btnChangeMail.ClientID %>',
            btnSaveMail: '<%= btnSaveMail.ClientID %>', btnCancelMail: '<%= btnCancelMail.ClientID %>', divCode: '<%= divCheckRegSecond.ClientID %>',
            tbCode: '<%= tbCode.ClientID %>', message: '<%= message.ClientID %>', tbHelp: '<%= tbHelp.ClientID %>', txtDescription: '<%= txtDescription.ClientID %>',
            lblHelpRed: '<%= lblHelpRed.ClientID %>', lblResultEnter: '<%= lblResultEnter.ClientID %>', oldPassword: '<%= oldPasswordSett.ClientID %>',
            newPassword: '<%= newPasswordSett.ClientID %>', newConfirmPassword: '<%= newConfirmPasswordSett.ClientID %>', lblOldPassword: '<%= lblOldPasswordSett.ClientID %>',
            lblNewConfirmPassword: '<%= lblNewConfirmPasswordSett.ClientID %>', lblSaveOk: '<%= lblSaveOkSecuritySett.ClientID %>'
        };
        function el(name) { return document.getElementById(ids[name]); }
        function callPage(method, args) {
            return fetch('Settings.aspx/' + method, { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify(args || {}) })
                .then(function (r) { return r.json(); }).then(function (r) { return r.d; });
        }
        // раздел из ?section=, иначе профиль
        var section = document.getElementById(new URLSearchParams(location.search).get('section')) || document.getElementById('divProfile');
        if (!section.classList.contains('section')) section = document.getElementById('divProfile');
        document.querySelectorAll('.section').forEach(function (s) { s.style.display = s === section ? '' : 'none'; });
        var deletionMessage = localStorage.getItem('deletionMessage');
        if (deletionMessage) { el('message').textContent = deletionMessage; localStorage.removeItem('deletionMessage'); }

        function editing(what, on) {
            el('lbl' + what).style.display = on ? 'none' : '';
            el('btnChange' + what).style.display = on ? 'none' : '';
            ['tb' + what, 'btnSave' + what, 'btnCancel' + what].forEach(function (name) { el(name).style.display = on ? '' : 'none'; });
        }
        function changeName() { callPage('btnChangeName_Click').then(function (name) { el('tbName').value = name; editing('Name', true); }); }
        function saveName() {
            var name = el('tbName').value;
            callPage('btnSaveName_Click', { tbNameSidebar: name }).then(function (ok) {
                if (!ok) { el('message').textContent = 'Имя не может быть пустым'; return; }
                el('lblName').textContent = name; editing('Name', false);
            });
        }
        function changeMail() { callPage('btnChangeMail_Click').then(function (mail) { el('tbMail').value = mail; editing('Mail', true); }); }
        function saveMail() {
            callPage('btnSaveMail_Click', { tbMailSidebar: el('tbMail').value }).then(function (sent) {
                if (!sent) { el('message').textContent = 'Не удалось отправить код'; return; }
                el('message').textContent = 'Код отправлен на ' + el('tbMail').value;
                el('divCode').style.display = '';
            });
        }
        function checkMail() {
            callPage('btnCheckMail_Click', { tbMailSidebar: el('tbMail').value, tbCode: el('tbCode').value }).then(function (ok) {
                if (!ok) { el('message').textContent = 'Неверный код'; return; }
                el('message').textContent = 'Почта изменена: войдите с новой почтой';
                el('lblMail').textContent = el('tbMail').value; el('divCode').style.display = 'none'; editing('Mail', false);
            });
        }
        function changePassword() {
            ['lblOldPassword', 'lblNewConfirmPassword', 'lblSaveOk'].forEach(function (name) { el(name).textContent = ''; });
            if (el('newPassword').value === '' || el('newPassword').value !== el('newConfirmPassword').value) {
                el('lblNewConfirmPassword').textContent = 'Пароли не совпадают'; return;
            }
            callPage('ChangePassword', { oldPassword: el('oldPassword').value, newPassword: el('newPassword').value }).then(function (ok) {
                if (ok) el('lblSaveOk').textContent = 'Пароль изменён'; else el('lblOldPassword').textContent = 'Неверный пароль';
            });
        }
        function sendHelp() {
            callPage('btnHelp_Click', { tbHelp: el('tbHelp').value, txtDescription: el('txtDescription').value }).then(function (sent) {
                el('lblHelpRed').textContent = sent ? '' : 'Не удалось отправить сообщение';
                el('lblResultEnter').textContent = sent ? 'Сообщение отправлено' : '';
            });
        }
    </script>
</asp:Content>
