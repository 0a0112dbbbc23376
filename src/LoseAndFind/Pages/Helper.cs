using System;
using System.Linq;
using System.Web;
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;

namespace LoseAndFind.Pages
{
    public static class Helper
    {
        public static string randomCode;
        public static Ad ad;
        public static Client client;
        public static User currentUser;
        public static AdInLikes adInLikes = new AdInLikes();
        public static string imagePath;
        public static string valueOfPage;
        public static bool pressButton;
        public static string advertisementId;


        public static void DownloadImageClientWhite(HttpServerUtility Server)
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
                    imagePath = "/Resources/pictureClient-active-white.svg";
                }
            }
            else
            {
                imagePath = "/Resources/pictureClient-active-white.svg";
            }
        }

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

            if (currentUser != null)
            {
                adInLikes = AdInLikesManager.GetAdInLikesById(currentUser.id, ad.id);
            }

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

            string newSubfolderImagePath = Server.MapPath("~/Resources/Clients/" + ad.client.image);

            string[] imageFiles = System.IO.Directory.GetFiles(newSubfolderImagePath);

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

            while (imageFiles.Count() > 0)
            {
                System.IO.File.Delete(imageFiles[0]);
                imageFiles = System.IO.Directory.GetFiles(subfolderPathImage);
            }
        }

    }
}
