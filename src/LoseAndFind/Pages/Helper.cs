/*
 * Keeps per-visitor state behind static properties that read and write HttpContext.Current, and
 * works out the URLs of client and animal pictures stored on disk. The confirmation code, the
 * address it went to, the open ad and the page flags live in the session and survive between
 * requests. Client, currentUser, adInLikes and imagePath live in the request's Items and are gone
 * on the next request, so a page must set client or ad before calling the picture methods. Each
 * client or ad has its own subfolder under Resources, named by that record's image field, and the
 * first file found there is its picture.
 */
using System;
using System.Linq;
using System.Web;
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;

namespace LoseAndFind.Pages
{
    public static class Helper
    {
        // Состояние одного посетителя, а не общее для всех: между запросами - в его сессии, в пределах запроса - в HttpContext.Items
        public static string randomCode { get => (string)Session["randomCode"]; set => Session["randomCode"] = value; }
        public static string codeMail { get => (string)Session["codeMail"]; set => Session["codeMail"] = value; } // почта, на которую отправлен randomCode
        public static string confirmedMail { get => (string)Session["confirmedMail"]; set => Session["confirmedMail"] = value; } // почта, подтверждённая кодом
        public static Ad ad { get => (Ad)Session["ad"]; set => Session["ad"] = value; }
        public static Client client { get => (Client)Items["client"]; set => Items["client"] = value; }
        public static User currentUser { get => (User)Items["currentUser"]; set => Items["currentUser"] = value; }
        public static AdInLikes adInLikes { get => (AdInLikes)Items["adInLikes"]; set => Items["adInLikes"] = value; }
        public static string imagePath { get => (string)Items["imagePath"]; set => Items["imagePath"] = value; }
        public static string valueOfPage { get => (string)Session["valueOfPage"]; set => Session["valueOfPage"] = value; }
        /// <summary>
        /// Reads false when the key was never set or holds something other than a bool, because the
        /// as-cast then yields null and null == true is false.
        /// </summary>
        public static bool pressButton { get => Session["pressButton"] as bool? == true; set => Session["pressButton"] = value; }
        public static string advertisementId { get => (string)Session["advertisementId"]; set => Session["advertisementId"] = value; }

        /// <summary>
        /// Both helpers go through HttpContext.Current, so every property works only inside a
        /// request; Session is also null unless the handler has session state enabled, which is why
        /// the page methods that use it declare EnableSession.
        /// </summary>
        private static System.Web.SessionState.HttpSessionState Session => HttpContext.Current.Session;
        private static System.Collections.IDictionary Items => HttpContext.Current.Items;

        // Код верен, только если он отправлен на эту почту
        public static bool IsCodeFor(string mail, string code)
        {
            // All three parts must hold. A code must have been sent in this session, and the typed
            // code must equal it exactly after the stored one is upper-cased, as it was written in
            // the mail. The address must be the one the code went to, compared case-sensitively,
            // so a code sent to one address cannot confirm another.
            return randomCode != null && code == randomCode.ToUpper() && mail == codeMail;
        }

        // Загружать можно только картинки: файлы ложатся в открытую папку Resources
        public static bool IsImage(string fileName)
        {
            // Only the last extension counts and it is lower-cased first, so "Cat.JPG" passes
            // while "cat.png.exe" and a name with no extension fail; fileName must not be null.
            return new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" }.Contains(System.IO.Path.GetExtension(fileName).ToLowerInvariant());
        }


        /// <summary>
        /// Sets imagePath to the site URL of the current client's picture, or to the white
        /// placeholder icon when the client's folder is missing or empty; client must already be
        /// set in this request.
        /// </summary>
        public static void DownloadImageClientWhite(HttpServerUtility Server)
        {
            string newSubfolderImagePath = Server.MapPath("~/Resources/Clients/" + client.image);
            if (System.IO.Directory.Exists(newSubfolderImagePath))
            {
                string[] imageFiles = System.IO.Directory.GetFiles(newSubfolderImagePath);
                if (imageFiles.Length != 0)
                {
                    // With several files in the folder, whichever one Directory.GetFiles lists
                    // first is used.
                    string imageFilePath = imageFiles[0];
                    imagePath = "/Resources/Clients/" + client.image + "/" + System.IO.Path.GetFileName(imageFilePath);
                }
                else
                {
                    imagePath = "/Resources/pictureClient-active-white.svg";
                }
            }
            else
            {
                imagePath = "/Resources/pictureClient-active-white.svg";
            }
        }

        /// <summary>
        /// Same lookup as DownloadImageClientWhite, differing only in falling back to the black
        /// placeholder icon.
        /// </summary>
        public static void DownloadImageClientBlack(HttpServerUtility Server)
        {

            string newSubfolderImagePath = Server.MapPath("~/Resources/Clients/" + client.image);
            if (System.IO.Directory.Exists(newSubfolderImagePath))
            {
                string[] imageFiles = System.IO.Directory.GetFiles(newSubfolderImagePath);
                if (imageFiles.Length != 0)
                {
                    string imageFilePath = imageFiles[0];
                    imagePath = "/Resources/Clients/" + client.image + "/" + System.IO.Path.GetFileName(imageFilePath);
                }
                else
                {
                    imagePath = "/Resources/pictureClient-active-black.svg";
                }
            }
            else
            {
                imagePath = "/Resources/pictureClient-active-black.svg";
            }
        }

        public static string DownloadImageAnimal(HttpServerUtility Server)
        {

            // As a side effect, for a signed-in visitor it also loads that user's like record for
            // the session's ad into adInLikes for the rest of the request; ad must be set in the
            // session.
            if (currentUser != null)
            {
                adInLikes = AdInLikesManager.GetAdInLikesById(currentUser.id, ad.id);
            }

            // Unlike the client methods, the URL is returned rather than stored, with picture.png
            // as the fallback when the ad's folder is missing or empty.
            string newSubfolderImagePath = Server.MapPath("~/Resources/Animals/" + ad.image);

            if (System.IO.Directory.Exists(newSubfolderImagePath))
            {
                string[] imageFiles = System.IO.Directory.GetFiles(newSubfolderImagePath);
                if (imageFiles.Length != 0)
                {
                    string imageFilePath = imageFiles[0];
                    return "/Resources/Animals/" + ad.image + "/" + System.IO.Path.GetFileName(imageFilePath);
                }
                else
                {
                    return "/Resources/picture.png";
                }
            }
            else
            {
                return "/Resources/picture.png";
            }

        }

        /// <summary>
        /// A like record for the signed-in user and the session's ad gives the full heart, while no
        /// record or an anonymous visitor gives the empty one; the path comes back already wrapped
        /// in parentheses, and adInLikes is refreshed as a side effect.
        /// </summary>
        public static string DownloadImageHeart()
        {
            if (currentUser != null)
            {
                adInLikes = AdInLikesManager.GetAdInLikesById(currentUser.id, ad.id);

                if (adInLikes != null)
                {
                    return "(/Resources/heartFull-active.svg)";
                }
                else
                {
                    return "(/Resources/heartEmpty.png)";
                }
            }
            else
            {
                return "(/Resources/heartEmpty.png)";
            }
        }

        public static void DownloadAdImageClient(HttpServerUtility Server)
        {

            // Looks up the picture of the ad's owner rather than of the current client, through
            // ad.client.image.
            string newSubfolderImagePath = Server.MapPath("~/Resources/Clients/" + ad.client.image);

            // A missing folder is treated as an empty one, so a single fallback branch covers both
            // cases.
            string[] imageFiles = System.IO.Directory.Exists(newSubfolderImagePath) ? System.IO.Directory.GetFiles(newSubfolderImagePath) : new string[0];

            if (imageFiles.Count() > 0)
            {
                string imageFilePath = imageFiles[0];
                imagePath = "/Resources/Clients/" + ad.client.image + "/" + System.IO.Path.GetFileName(imageFilePath);
            }
            else
            {
                imagePath = "/Resources/pictureClient-active-black.svg";
            }

        }

        public static void DeleteImageClient(HttpServerUtility Server)
        {

            // The folder must exist, since Directory.GetFiles throws DirectoryNotFoundException
            // otherwise; only the first listed file is deleted and the folder itself stays.
            string subfolderName = client.image;
            string subfolderPathImage = Server.MapPath("~/Resources/Clients/" + subfolderName);
            string[] imageFiles = System.IO.Directory.GetFiles(subfolderPathImage);

            if (imageFiles.Count() > 0)
            {
                System.IO.File.Delete(imageFiles[0]);
            }
        }

        public static void DeleteImageAnimal(HttpServerUtility Server)
        {
            string subfolderName = ad.image;
            string subfolderPathImage = Server.MapPath("~/Resources/Animals/" + subfolderName);
            string[] imageFiles = System.IO.Directory.GetFiles(subfolderPathImage);

            // Re-reads the listing after each deletion until it is empty, so every file directly
            // in the ad's folder is removed while the folder and any subfolders stay.
            while (imageFiles.Count() > 0)
            {
                System.IO.File.Delete(imageFiles[0]);
                imageFiles = System.IO.Directory.GetFiles(subfolderPathImage);
            }
        }

    }
}
