namespace Fenvovan.Helpers
{
    /// <summary>
    /// The "AppSettings" section; Secret signs and checks the tokens.
    /// </summary>
    public class AppSettings
    {
        public string Secret { get; set; }
    }
}
