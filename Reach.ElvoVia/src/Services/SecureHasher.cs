using System;
using System.Security.Cryptography;
using System.Text;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// PBKDF2-HMAC-SHA256 over the UTF-8 password and salt text, Base64 encoded; the sync server
    /// stores the same hash.
    /// </summary>
    public class SecureHasher : ISecureHasher
    {
        private const int Iterations = 10000;
        private const int HashLength = 32;

        public string HashPassword(string password, string salt)
        {
            var hash = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(salt),
                Iterations, HashAlgorithmName.SHA256, HashLength);
            return Convert.ToBase64String(hash);
        }

        public string GenerateSalt(int length)
        {
            return Convert.ToBase64String(RandomNumberGenerator.GetBytes(length));
        }
    }
}
