// Сердечко объявления: добавляет в избранное или убирает из него (Settings.aspx/btnAddInLikes_Click)
function toggleLike(button) {
    fetch('/Pages/Settings.aspx/btnAddInLikes_Click', { method: 'POST', headers: { 'Content-Type': 'application/json; charset=utf-8' }, body: JSON.stringify({ adId: parseInt(button.getAttribute('data-adid')) }) })
        .then(function (r) { return r.json(); }).then(function (r) {
            button.style.backgroundImage = r.d ? "url('/Resources/heartFull-active.svg')" : "url('/Resources/heartEmpty.png')";
        });
}
