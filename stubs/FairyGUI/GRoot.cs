// Stand-in for FairyGUI's GRoot: the root of all UI; here it only keeps the content scale settings.
namespace FairyGUI
{
    public class GRoot
    {
        static GRoot _inst;

        internal int designResolutionX;
        internal int designResolutionY;
        internal UIContentScaler.ScreenMatchMode screenMatchMode;

        public static GRoot inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new GRoot();
                }
                return _inst;
            }
        }

        public void SetContentScaleFactor(int designResolutionX, int designResolutionY, UIContentScaler.ScreenMatchMode screenMatchMode)
        {
            this.designResolutionX = designResolutionX;
            this.designResolutionY = designResolutionY;
            this.screenMatchMode = screenMatchMode;
        }
    }
}
