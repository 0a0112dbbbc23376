/*
 * Serves a form for creating or editing an ad about a pet, saving it as an Ad row plus a Pet row
 * that shares the ad's id. Page_Load first checks the signed-in user and redirects anonymous
 * visitors. It then sends posts to the /UploadFile or /SaveChangesAdv path suffix to the matching
 * method, which reads the raw form fields. Otherwise it fills the dropdowns, and when
 * Pages.Helper.pressButton is set it prefills the form from Pages.Helper.ad for editing. Client
 * script can call GetDropdownData to get breed, male and color options for a chosen type.
 * Pages.Helper holds the static state the methods share: the current client, image path, ad under
 * edit and edit flag.
 */
using LoseAndFind.Classes.Model;
using LoseAndFind.Classes.NewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LoseAndFind
{
    public class MakeAd : Page
    {
        /// <summary>
        /// Looked up from the authenticated login name in Page_Load; UploadFile and SaveChangesAdv
        /// read its id, so they depend on that lookup having run before they are dispatched.
        /// </summary>
        public User currentUser;

        /// <summary>
        /// Filled and persisted by UploadFile; after AdManager.SaveAd it is replaced by the
        /// returned Ad, whose id links the pet record.
        /// </summary>
        public Ad ad = new Ad();
        public Pet pet = new Pet();

        /// <summary>
        /// Static, so this list and loseOrFinds are shared by every request in the application and
        /// are reassigned on each page load.
        /// </summary>
        public static List<Classes.Model.Type> types = new List<Classes.Model.Type>();
        public static List<LoseOrFind> loseOrFinds = new List<LoseOrFind>();

        private string userEmail;

        protected HtmlGenericControl ulAuthorization;
        protected HtmlAnchor imageAClient;
        protected Image imgClient;
        protected HtmlForm MakeAdForm;
        protected Button hiddenButton;
        protected HiddenField hasCoordinatesChanged;
        protected HtmlGenericControl lblTitle;
        protected TextBox tbTitle;
        protected HtmlGenericControl lblLoseOrFind;
        protected DropDownList ddlLoseOrFind;
        protected HtmlGenericControl lblType;
        protected DropDownList ddlType;
        protected HtmlGenericControl lblBreed;
        protected DropDownList ddlBreed;
        protected HtmlGenericControl lblColor;
        protected DropDownList ddlColor;
        protected HtmlGenericControl lblMale;
        protected DropDownList ddlMale;
        protected CheckBox cbIsChipping;
        protected CheckBox cbIsCollar;
        protected CheckBox cbIsCastrated;
        protected HtmlGenericControl lblImage;
        protected FileUpload fileUpload;
        protected Image imgAnimalChange;
        protected TextBox txtDescription;
        protected HtmlGenericControl lblAddress;
        protected TextBox tbAddress;
        protected Button btnMakeAd;
        protected Button btnSaveChanges;
        protected HtmlGenericControl ulAuthorizationFooter;
        protected HtmlGenericControl imageAClientFooter;
        protected Image imgClientFooter;

        /// <summary>
        /// Sets the "DeviceType" item, resolves the user, dispatches upload or edit posts, then
        /// renders either a blank form or one prefilled for editing.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            var browser = Context.Request.Browser;
            // Only mobile requests get the footer avatar or authorization block set here; the same
            // user lookup is repeated below for all devices.
            if (browser.IsMobileDevice)
            {
                Page.Items["DeviceType"] = "mobile";

                userEmail = Context.User.Identity.Name;

                currentUser = UserManager.GetUserByLogin(userEmail);

                if (currentUser != null)
                {
                    ulAuthorizationFooter.Visible = false;
                    imageAClientFooter.Visible = true;

                    Pages.Helper.client = ClientManager.GetClientById(currentUser.id);
                    Pages.Helper.DownloadImageClientWhite(Server);
                    imgClientFooter.ImageUrl = Pages.Helper.imagePath;
                }
                else
                {
                    ulAuthorizationFooter.Visible = true;
                    imageAClientFooter.Visible = false;
                }
            }
            else
            {
                Page.Items["DeviceType"] = "desktop";
            }

            userEmail = Context.User.Identity.Name;

            currentUser = UserManager.GetUserByLogin(userEmail);

            // Before redirecting to sign-in, the page path is stored in Pages.Helper.valueOfPage;
            // the return stops the rest of the load from running with a null user.
            if (currentUser == null)
            {
                Pages.Helper.valueOfPage = "~/Pages/MakeAd";
                Response.Redirect("~/Pages/Authorization");
                return;
            }

            // The path suffix picks the action; after UploadFile or SaveChangesAdv returns, the
            // load goes on and renders the page normally.
            if (Request.PathInfo == "/UploadFile")
            {
                UploadFile();
            }

            if (Request.PathInfo == "/SaveChangesAdv")
            {
                SaveChangesAdv();
            }

            ulAuthorization.Visible = false;
            imageAClient.Visible = true;
            btnMakeAd.Visible = true;
            btnSaveChanges.Visible = false;

            // Loads the client for the current user into the shared helper and takes the image URL
            // it prepares for the header avatar.
            Pages.Helper.client = ClientManager.GetClientById(currentUser.id);
            Pages.Helper.DownloadImageClientWhite(Server);
            imgClient.ImageUrl = Pages.Helper.imagePath;

            types = UserManager.GetTypes();
            loseOrFinds = UserManager.GetLoseOrFinds();

            // Titles are appended only while each list holds a single item, so loads where the
            // items are already present do not add them a second time.
            if (ddlType.Items.Count == 1 && ddlLoseOrFind.Items.Count == 1)
            {
                foreach (Classes.Model.Type t in types)
                {
                    ddlType.Items.Add(new ListItem(t.title));
                }

                foreach (LoseOrFind lf in loseOrFinds)
                {
                    ddlLoseOrFind.Items.Add(new ListItem(lf.title));
                }
            }

            // Edit mode runs only on a first GET with the shared pressButton flag set; it swaps
            // the create button for the save button and copies Pages.Helper.ad into the controls.
            if (!IsPostBack && Pages.Helper.pressButton)
            {
                btnMakeAd.Visible = false;
                btnSaveChanges.Visible = true;

                List<Color> colors = UserManager.GetColors();

                List<BreedCat> breedCats = UserManager.GetBreedCats();
                List<BreedDog> breedDogs = UserManager.GetBreedDogs();

                List<MaleCat> maleCats = UserManager.GetMaleCats();
                List<MaleDog> maleDogs = UserManager.GetMaleDogs();

                foreach (Color c in colors)
                {
                    ddlColor.Items.Add(new ListItem(c.title));
                }
                tbTitle.Text = Pages.Helper.ad.title;

                // Stored ids are used directly as list positions, so an ad with idType 1 selects
                // the item at index 1, which the branches below treat as dogs.
                ddlLoseOrFind.SelectedIndex = Pages.Helper.ad.pet.idLoseOrFind;
                ddlType.SelectedIndex = Pages.Helper.ad.pet.idType;
                ddlColor.SelectedIndex = Pages.Helper.ad.pet.idColor;
                cbIsCastrated.Checked = Pages.Helper.ad.pet.isCastrated;
                cbIsChipping.Checked = Pages.Helper.ad.pet.isChipping;
                cbIsCollar.Checked = Pages.Helper.ad.pet.isCollar;

                txtDescription.Text = Pages.Helper.ad.description;

                tbAddress.Text = Pages.Helper.ad.town;

                // Breed and male lists must be filled before their SelectedIndex is set below;
                // index 1 loads the dog lists and index 2 the cat lists, and any other index
                // leaves them unfilled.
                if (ddlType.SelectedIndex == 1)
                {
                    foreach (BreedDog bd in breedDogs)
                    {
                        ddlBreed.Items.Add(new ListItem(bd.title));
                    }

                    foreach (MaleDog md in maleDogs)
                    {
                        ddlMale.Items.Add(new ListItem(md.title));
                    }
                }

                if (ddlType.SelectedIndex == 2)
                {
                    foreach (BreedCat bc in breedCats)
                    {
                        ddlBreed.Items.Add(new ListItem(bc.title));
                    }

                    foreach (MaleCat mc in maleCats)
                    {
                        ddlMale.Items.Add(new ListItem(mc.title));
                    }
                }

                ddlBreed.SelectedIndex = Pages.Helper.ad.pet.idBreed;
                ddlMale.SelectedIndex = Pages.Helper.ad.pet.idMale;

                // ad.image names a folder under Resources/Animals, not a file; the first file
                // found in it becomes the preview, otherwise a placeholder image is shown.
                string folderPath = Server.MapPath("~/Resources/Animals/" + Pages.Helper.ad.image);
                var imageFiles = System.IO.Directory.GetFiles(folderPath);

                if (imageFiles.Count() > 0)
                {
                    var firstImage = imageFiles[0];

                    imgAnimalChange.ImageUrl = $"/Resources/Animals/{Pages.Helper.ad.image}/{System.IO.Path.GetFileName(firstImage)}";
                }
                else
                {
                    imgAnimalChange.ImageUrl = "/Resources/picture.png";
                }

                // Rebuilds the address in the order town, region, street, house, skipping empty
                // parts, and joins them with "," so UploadFile and SaveChangesAdv can split the
                // text again; this replaces the town-only text set earlier.
                List<string> addressParts = new List<string>();

                if (!string.IsNullOrEmpty(Pages.Helper.ad.town))
                {
                    addressParts.Add(Pages.Helper.ad.town);
                }

                if (!string.IsNullOrEmpty(Pages.Helper.ad.region))
                {
                    addressParts.Add(Pages.Helper.ad.region);
                }

                if (!string.IsNullOrEmpty(Pages.Helper.ad.street))
                {
                    addressParts.Add(Pages.Helper.ad.street);
                }

                if (!string.IsNullOrEmpty(Pages.Helper.ad.house))
                {
                    addressParts.Add(Pages.Helper.ad.house);
                }

                tbAddress.Text = string.Join(",", addressParts);

                Pages.Helper.pressButton = true;
            }
        }

        /// <summary>
        /// Page method returning an object with three lists for the chosen type; each entry uses
        /// the title as both value and text, because the posted form carries titles from these
        /// lists.
        /// </summary>
        [WebMethod]
        public static object GetDropdownData(int type)
        {
            List<object> ddl = new List<object>();
            List<object> maleValueTitles = new List<object>();

            // Type 1 yields dog breeds and males, type 2 cat breeds and males; for any other type
            // both lists stay empty apart from the extra breed entry below.
            if (type == 1)
            {
                List<BreedDog> breedDogs = UserManager.GetBreedDogs();
                List<MaleDog> maleDogs = UserManager.GetMaleDogs();

                foreach (BreedDog bd in breedDogs)
                {
                    ddl.Add(new
                    {
                        value = bd.title,
                        title = bd.title,
                    });
                }

                foreach (MaleDog md in maleDogs)
                {
                    maleValueTitles.Add(new
                    {
                        value = md.title,
                        title = md.title,
                    });
                }
            }
            else if (type == 2)
            {
                List<BreedCat> breedCats = UserManager.GetBreedCats();
                List<MaleCat> maleCats = UserManager.GetMaleCats();

                foreach (BreedCat bc in breedCats)
                {
                    ddl.Add(new
                    {
                        value = bc.title,
                        title = bc.title,
                    });
                }

                foreach (MaleCat mc in maleCats)
                {
                    maleValueTitles.Add(new
                    {
                        value = mc.title,
                        title = mc.title,
                    });
                }
            }

            // Appended last and without a value field, so it is always the final breed option,
            // even when no breeds were loaded.
            ddl.Add(new
            {
                title = "Добавить свою породу"
            });

            List<Color> colors = UserManager.GetColors();
            var colorValueTitle = colors.Select(color => new
            {
                value = color.title,
                title = color.title,
            }).ToList();

            return new
            {
                ddl,
                colorValueTitle,
                maleValueTitles,
            };
        }

        /// <summary>
        /// Creates a new ad from the posted form: it saves the image, parses the address, stores
        /// the ad and then stores the pet under the ad's id.
        /// </summary>
        [WebMethod]
        public void UploadFile()
        {
            try
            {
                HttpRequest request = HttpContext.Current.Request;
                string title = request.Form["tbTitle"];
                string description = request.Form["txtDescription"];
                string address = request.Form["tbAddress"];
                // Convert.ToInt32 gives 0 for a missing field and throws on non-numeric text;
                // Convert.ToBoolean gives false for a missing field and accepts only "true" or
                // "false" text, in any case.
                int breedId = Convert.ToInt32(request.Form["ddlBreed"]);
                int colorId = Convert.ToInt32(request.Form["ddlColor"]);
                int loseOrFindId = Convert.ToInt32(request.Form["ddlLoseOrFind"]);
                int maleId = Convert.ToInt32(request.Form["ddlMale"]);
                int typeId = Convert.ToInt32(request.Form["ddlType"]);

                bool isCollar = Convert.ToBoolean(request.Form["cbIsCollar"]);
                bool isChipping = Convert.ToBoolean(request.Form["cbIsChipping"]);
                bool isCastrated = Convert.ToBoolean(request.Form["cbIsCastrated"]);

                HttpPostedFile file = HttpContext.Current.Request.Files["fileUpload"];

                // An image file is required when creating an ad: an empty upload or a name that
                // fails Helper.IsImage ends in the exception below.
                if (file != null && file.ContentLength > 0 && Pages.Helper.IsImage(file.FileName))
                {
                    string uploadPath = HttpContext.Current.Server.MapPath("~/Resources/Animals/");

                    // Each ad gets its own folder named by a new GUID, so files with the same name
                    // from different ads never collide; the folder name is what ad.image stores.
                    string folderName = Guid.NewGuid().ToString();

                    // Создайте папку на сервере
                    string folderPath = System.IO.Path.Combine(uploadPath, folderName);
                    System.IO.Directory.CreateDirectory(folderPath);

                    // Получите имя файла
                    string fileName = System.IO.Path.GetFileName(file.FileName);

                    // Создайте путь для сохранения файла в созданной папке
                    string filePath = System.IO.Path.Combine(folderPath, fileName);

                    // Сохраните файл на сервере
                    file.SaveAs(filePath);

                    ad.image = folderName;
                }
                else
                {
                    throw new Exception("Файл не был загружен");
                }

                ad.title = title;

                // Only a non-empty description is copied, so an empty field leaves ad.description
                // at its default value.
                if (description != "")
                {
                    ad.description = description;
                }

                ad.dataPublication = DateTime.Now;
                ad.idClient = currentUser.id;
                // New ads always start with status 1 and the current time as publication date.
                ad.idStatus = 1;

                // The address is split on "," without trimming, so every part after the first
                // keeps its leading space. For "Москва, Центральный район, Тверская улица, 7", the
                // first part becomes town, the second region, the third street, and "7" becomes
                // house because town and street are already set.
                string[] addressParts = address.Split(',');

                ad.town = null;
                ad.region = null;
                ad.street = null;
                ad.house = null;

                foreach (string part in addressParts)
                {
                    // Once town and street are both known, the next part is taken as the house and
                    // parsing stops, so any later parts are ignored.
                    if (ad.town != null && ad.street != null)
                    {
                        ad.house = part;
                        break;
                    }

                    if (part.Contains("улица") || part.Contains("проспект") || part.Contains("переулок") || part.Contains("проезд") || part.Contains("шоссе") || part.Contains("сквер") || part.Contains("площадь") || part.Contains("набережная") || part.Contains("бульвар") || part.Contains("линия"))
                    {
                        ad.street = part;
                    }

                    if (part.Contains("район"))
                    {
                        ad.region = part;
                    }

                    // Only the first part can become the town, because the town is never null
                    // after the first pass. That part is stored as town even if it also matched a
                    // street or region keyword.
                    if (ad.town == null && ad.town != part)
                    {
                        ad.town = part;
                    }
                }

                try
                {
                    // The returned Ad replaces the field so that its id, set when the ad is
                    // stored, can be used as the pet's id.
                    ad = AdManager.SaveAd(ad.idClient, ad.title, ad.town, ad.image, ad.metro, ad.region, ad.street, ad.house, ad.dataPublication, ad.description, ad.idStatus);
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка загрузки файла: " + ex.Message);
                }

                pet.id = ad.id;
                pet.idBreed = breedId;
                pet.idColor = colorId;
                pet.idLoseOrFind = loseOrFindId;
                pet.idMale = maleId;
                pet.idType = typeId;
                pet.isCollar = isCollar;
                pet.isChipping = isChipping;
                pet.isCastrated = isCastrated;


                // A failure here is wrapped once, then wrapped again by the outer catch, so its
                // message carries the prefix twice.
                try
                {
                    PetManager.SavePet(pet.id, pet.idBreed, pet.idType, pet.idColor, pet.idMale, pet.isChipping, pet.isCollar, pet.isCastrated, pet.idLoseOrFind);
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка загрузки файла: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка загрузки файла: " + ex.Message);
            }
        }

        /// <summary>
        /// Applies posted edits to the ad held in Pages.Helper.ad and updates its pet row. It keeps
        /// the ad's id, client, image folder, metro, publication date and status.
        /// </summary>
        [WebMethod]
        public void SaveChangesAdv()
        {
            // Proceeds only when an ad was loaded for editing and it belongs to the current user;
            // otherwise it throws before reading the form.
            if (Pages.Helper.ad == null || Pages.Helper.ad.idClient != currentUser.id) // только своё объявление
            {
                throw new Exception("Объявление не найдено");
            }

            HttpRequest request = HttpContext.Current.Request;

            HttpPostedFile file = HttpContext.Current.Request.Files["fileUpload"];

            string title = request.Form["tbTitle"];
            string description = request.Form["txtDescription"];
            string address = request.Form["tbAddress"];
            int breedId = Convert.ToInt32(request.Form["ddlBreed"]);
            int colorId = Convert.ToInt32(request.Form["ddlColor"]);
            int loseOrFindId = Convert.ToInt32(request.Form["ddlLoseOrFind"]);
            int maleId = Convert.ToInt32(request.Form["ddlMale"]);
            int typeId = Convert.ToInt32(request.Form["ddlType"]);

            bool isCollar = Convert.ToBoolean(request.Form["cbIsCollar"]);
            bool isChipping = Convert.ToBoolean(request.Form["cbIsChipping"]);
            bool isCastrated = Convert.ToBoolean(request.Form["cbIsCastrated"]);

            // A replacement image is optional here; when present, it must pass IsImage, the
            // helper's DeleteImageAnimal runs, and the new file is saved in the ad's existing
            // folder, whose first file Page_Load shows.
            if (file != null && file.ContentLength > 0)
            {
                if (!Pages.Helper.IsImage(file.FileName))
                {
                    throw new Exception("Файл не является картинкой");
                }
                Pages.Helper.DeleteImageAnimal(HttpContext.Current.Server);

                string uploadPath = HttpContext.Current.Server.MapPath("~/Resources/Animals/");
                string filePath = System.IO.Path.Combine(uploadPath, Pages.Helper.ad.image, System.IO.Path.GetFileName(file.FileName));
                file.SaveAs(filePath);
            }

            Pages.Helper.ad.title = title;
            // Unlike UploadFile, the description is overwritten even when empty.
            Pages.Helper.ad.description = description;

            // All four address fields are cleared first, so parts missing from the new text do not
            // keep old values; parsing then follows the same rules as in UploadFile.
            Pages.Helper.ad.town = null;
            Pages.Helper.ad.region = null;
            Pages.Helper.ad.street = null;
            Pages.Helper.ad.house = null;

            string[] addressParts = address.Split(',');


            foreach (string part in addressParts)
            {
                if (Pages.Helper.ad.town != null && Pages.Helper.ad.street != null)
                {
                    Pages.Helper.ad.house = part;
                    break;
                }

                if (part.Contains("улица") || part.Contains("проспект") || part.Contains("переулок") || part.Contains("проезд") || part.Contains("шоссе") || part.Contains("сквер") || part.Contains("площадь") || part.Contains("набережная") || part.Contains("бульвар") || part.Contains("линия"))
                {
                    Pages.Helper.ad.street = part;
                }

                if (part.Contains("район"))
                {
                    Pages.Helper.ad.region = part;
                }

                if (Pages.Helper.ad.town == null && Pages.Helper.ad.town != part)
                {
                    Pages.Helper.ad.town = part;
                }
            }

            AdManager.UpdateAd(Pages.Helper.ad.id, Pages.Helper.ad.idClient, Pages.Helper.ad.title, Pages.Helper.ad.town, Pages.Helper.ad.image, Pages.Helper.ad.metro, Pages.Helper.ad.region, Pages.Helper.ad.street, Pages.Helper.ad.house, Pages.Helper.ad.dataPublication, Pages.Helper.ad.description, Pages.Helper.ad.idStatus);

            // The pet row is keyed by the ad's id, matching how UploadFile created it.
            pet.id = Pages.Helper.ad.id;
            pet.idBreed = breedId;
            pet.idType = typeId;
            pet.idColor = colorId;
            pet.idMale = maleId;
            pet.isCollar = isCollar;
            pet.isChipping = isChipping;
            pet.isCastrated = isCastrated;
            pet.idLoseOrFind = loseOrFindId;

            PetManager.UpdatePet(pet.id, pet.idBreed, pet.idType, pet.idColor, pet.idMale, pet.isChipping, pet.isCollar, pet.isCastrated, pet.idLoseOrFind);

            // Clearing the flag ends edit mode, so the next first load of the page shows a blank
            // creation form.
            Pages.Helper.pressButton = false;
        }

        /// <summary>
        /// Leaves edit mode and reloads the page by redirect, so it opens as a blank form for a new
        /// ad.
        /// </summary>
        protected void LinkButtonAd_Click(object sender, EventArgs e)
        {
            Pages.Helper.pressButton = false;
            Response.Redirect("~/Pages/MakeAd");
        }
    }
}
