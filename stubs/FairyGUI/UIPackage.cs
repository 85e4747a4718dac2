// Stand-in for FairyGUI's UIPackage: resource URLs of a package.
namespace FairyGUI
{
    public static class UIPackage
    {
        public static string GetItemURL(string pkgName, string resName)
        {
            return "ui://" + pkgName + "/" + resName;
        }
    }
}
