using System.Security.Cryptography;

namespace Launcher
{
    /// <summary>
    /// Facilitates the creation of <see cref="MD5"/> cryptographic service providers.
    /// </summary>
    public class MD5CryptoServiceProvider : MD5
    {
    }
}
