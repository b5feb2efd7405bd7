namespace Talnetec.Core
{
    /// <summary>
    /// Implemented by a demo's launcher dll, which sets the demo's own settings.
    /// </summary>
    public interface IConfigurationProvider
    {
        void SetConfiguration();
    }
}
