using System.Resources;

namespace QualeTor
{
    /// <summary>
    /// The engine's own resources (Resource1.resx): the debug console's font, KootenayXBOX, and the
    /// primitive renderer's particle texture, SimpleParticle1XBOX. The art is not in the repo, so
    /// each is a blank placeholder, which the content manager loads as a placeholder asset.
    /// </summary>
    internal static class Resource1
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("QualeTor.Resource1", typeof(Resource1).Assembly);
                }
                return resourceManager;
            }
        }
    }
}
