namespace Fenvovan.Helpers
{
    /// <summary>
    /// The "AppSettings" section; Secret signs and checks the tokens, DefaultPassword is the password
    /// of the users added through Login/addUser (the request carries none).
    /// </summary>
    public class AppSettings
    {
        public string Secret { get; set; }
        public string DefaultPassword { get; set; }
    }
}
