using Talnetec.Core;

namespace Launcher
{
    /// <summary>
    /// The sample demo's own settings: its music, and a 16:9 picture of 1280x720.
    /// </summary>
    public class DemoLauncher : IConfigurationProvider
    {
        public void SetConfiguration()
        {
            Configuration configuration = Configuration.get();
            configuration.Music = "music.wav";
            configuration.AspectRatio = 16f / 9f;
            configuration.viewPort.Width = 1280;
            configuration.viewPort.Height = 720;
        }
    }
}
