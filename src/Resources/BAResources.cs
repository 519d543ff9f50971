/*
 * Singleton that reads the embedded branding XML once, when the class is first used, and sorts
 * each child element by tag into tables keyed by its name attribute: texts, HTML colours, icon
 * sizes, image sizes, and image-list counts and sizes. Getters look the name up and either return
 * the value or build a blank bitmap, icon or image list of the stored size. Every lookup uses the
 * dictionary indexer, so a name missing from the XML throws KeyNotFoundException. Flags and the
 * logo alignment are parsed again on each read, and icons are the only objects kept.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace DalnoVan.Resources
{
    /// <summary>
    /// Branding of the client (texts, links, flags, colours, icons and images), read from the
    /// embedded Branding.xml. Images and icons are blank placeholders of the sizes given there.
    /// </summary>
    public class BAResources
    {
        public enum WizardImages { IntroductionWizard, BackupWizard, RestoreWizard }
        public enum SupportImages { HOME, EMAIL, PHONE }
        public enum MainGroupImages { accInformationPicture, lemon, BackupDetails }
        public enum MainAccountImages { accountName, accountInfo, accountStatus, accountSize }

        /// <summary>
        /// GetManifestResourceStream returns null when no resource has this name; the constructor's
        /// Load then throws.
        /// </summary>
        internal const string BrandingResource = "DalnoVan.Resources.Branding.xml";

        /// <summary>
        /// Built by the static initializer, so the XML is read before Instance first returns, and a
        /// failure there surfaces as a TypeInitializationException.
        /// </summary>
        private static readonly BAResources instance = new BAResources();

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Size> images = new Dictionary<string, Size>();
        private readonly Dictionary<string, int> iconSizes = new Dictionary<string, int>();
        /// <summary>
        /// Per list name: Key is the number of images and Value is the side in pixels of each
        /// square image.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<int, int>> imageLists = new Dictionary<string, KeyValuePair<int, int>>();
        // Icons are kept, as the tray icon is set again on every status update.
        private readonly Dictionary<string, Icon> icons = new Dictionary<string, Icon>();

        public static BAResources Instance
        {
            get { return instance; }
        }

        private BAResources()
        {
            XmlDocument doc = new XmlDocument();
            using (var stream = typeof(BAResources).Assembly.GetManifestResourceStream(BrandingResource))
                doc.Load(stream);

            // SelectNodes("*") takes only direct child elements of the root. Unknown tag names are
            // ignored, and a later element of the same kind and name overwrites an earlier one.
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("*"))
            {
                string name = e.GetAttribute("name");
                switch (e.Name)
                {
                    case "value": values[name] = e.InnerText; break;
                    case "color": colors[name] = ColorTranslator.FromHtml(e.InnerText); break;
                    case "icon": iconSizes[name] = Int(e, "size"); break;
                    case "image": images[name] = new Size(Int(e, "width"), Int(e, "height")); break;
                    case "imageList": imageLists[name] = new KeyValuePair<int, int>(Int(e, "count"), Int(e, "size")); break;
                }
            }
        }

        private static int Int(XmlElement e, string attribute)
        {
            // The invariant culture keeps parsing independent of the user's locale. A missing
            // attribute gives an empty string, which makes int.Parse throw a FormatException.
            return int.Parse(e.GetAttribute(attribute), CultureInfo.InvariantCulture);
        }

        private bool Flag(string name)
        {
            // bool.Parse accepts only "True" or "False", in any case and with surrounding
            // whitespace; any other text throws.
            return bool.Parse(values[name]);
        }

        public string Title { get { return values["Title"]; } }
        public string Website { get { return values["Website"]; } }
        public string eMail { get { return values["eMail"]; } }
        public string Telephone { get { return values["Telephone"]; } }
        public string RegistrationLink { get { return values["RegistrationLink"]; } }
        public string DisabledRestoreLink { get { return values["DisabledRestoreLink"]; } }
        public string DisabledRestoreLabel { get { return values["DisabledRestoreLabel"]; } }
        public bool UseRegistrationLink { get { return Flag("UseRegistrationLink"); } }
        public bool UsedPoweredByLogo { get { return Flag("UsedPoweredByLogo"); } }
        public bool isAppliance { get { return Flag("isAppliance"); } }
        public bool ChangePassword { get { return Flag("ChangePassword"); } }

        /// <summary>Side of the tool bar that holds the logo (read by BAMainForm through reflection).</summary>
        public DockStyle LogoAlignment
        {
            // Enum.Parse is case-sensitive here, so the value must spell a DockStyle member such
            // as Top or Left exactly.
            get { return (DockStyle)Enum.Parse(typeof(DockStyle), values["LogoAlignment"]); }
        }

        public Color GetColor(string name)
        {
            return colors[name];
        }

        /// <summary>Icon of the given file name (App.ico, UpLoad.ico, DownLoad.ico); the same instance on each call.</summary>
        public Icon GetTrayIcon(string fileName)
        {
            lock (icons)
            {
                Icon icon;
                // The lock stops two threads from each making an icon for the same name. Callers
                // share the returned instance, so they must not dispose it.
                if (!icons.TryGetValue(fileName, out icon))
                {
                    int size = iconSizes[fileName];
                    using (Bitmap bitmap = new Bitmap(size, size))
                    {
                        // Opaque, so that the tray shows something to click on.
                        using (Graphics g = Graphics.FromImage(bitmap))
                            g.Clear(Color.White);
                        // The icon wraps the handle made by GetHicon, so it stays valid after the
                        // bitmap is disposed at the end of the using block.
                        icon = Icon.FromHandle(bitmap.GetHicon());
                    }
                    icons[fileName] = icon;
                }
                return icon;
            }
        }

        /// <summary>A new image list holding the number of images the view indexes into.</summary>
        public ImageList GetViewImageList(string name)
        {
            KeyValuePair<int, int> list = imageLists[name];
            ImageList imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(list.Value, list.Value);
            // For a list with count 3 and size 16, three blank 16×16 bitmaps are added, so indexes
            // 0 to 2 are valid.
            for (int i = 0; i < list.Key; i++)
                imageList.Images.Add(new Bitmap(list.Value, list.Value));
            return imageList;
        }

        public ImageList GetTabLogsAndReportsImages()
        {
            return GetViewImageList("View.LogsAndReportsView.Tabs");
        }

        private Image GetImage(string name)
        {
            Size size = images[name];
            // Each call returns a new blank bitmap that the caller owns; a width or height of 0
            // makes the Bitmap constructor throw.
            return new Bitmap(size.Width, size.Height);
        }

        public Image Get40pxLogo() { return GetImage("Logo40"); }
        public Image Get60pxLogo() { return GetImage("Logo60"); }
        public Image GetPoweredByLogo() { return GetImage("PoweredBy"); }
        public Image GetWizardBackgroundImage() { return GetImage("WizardBackground"); }
        public Image GetHelpLogo() { return GetImage("HelpLogo"); }
        public Image GetTaskSummaryImage() { return GetImage("TaskSummary"); }
        public Image GetStatusOkImage() { return GetImage("Status.Ok"); }
        public Image GetStatusWarningImage() { return GetImage("Status.Warning"); }
        public Image GetStatusErrorImage() { return GetImage("Status.Error"); }
        /// <summary>
        /// The enum name is appended as written, so WizardImages.BackupWizard looks up
        /// "Wizard.BackupWizard", and the XML names must match its case.
        /// </summary>
        public Image GetWizardImage(WizardImages image) { return GetImage("Wizard." + image); }
        public Image GetSupportImage(SupportImages image) { return GetImage("Support." + image); }
        public Image GetMainGroupImage(MainGroupImages image) { return GetImage("MainGroup." + image); }
        public Image GetAccountInfoImage(MainAccountImages image) { return GetImage("MainAccount." + image); }
    }
}
