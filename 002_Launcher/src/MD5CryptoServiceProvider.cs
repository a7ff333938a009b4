/*
 * Wraps the platform MD5 in an MD5 subclass, forwarding each block of input to one inner instance
 * that HashFinal completes.
 */
using System.Security.Cryptography;

namespace Launcher
{
    /// <summary>
    /// Facilitates the creation of <see cref="MD5"/> cryptographic service providers.
    /// </summary>
    public class MD5CryptoServiceProvider : MD5
    {
        private readonly MD5 m_md5 = MD5.Create();

        public override void Initialize() => m_md5.Initialize();

        protected override void HashCore(byte[] array, int ibStart, int cbSize) => m_md5.TransformBlock(array, ibStart, cbSize, null, 0);

        protected override byte[] HashFinal()
        {
            // Finishing with an empty block makes the inner Hash readable.
            m_md5.TransformFinalBlock(new byte[0], 0, 0);
            return m_md5.Hash;
        }
    }
}
