namespace FreeVideoRecorder.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("FreeVideoRecorder.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>Image of the move button.</summary>
        internal static global::System.Drawing.Bitmap _3688465_32_rec
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("_3688465_32_rec"))); }
        }
    }
}
