/*
 * Hashes a password with a salt and generates salts by length.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface ISecureHasher
    {
        string HashPassword(string password, string salt);
        string GenerateSalt(int length);
    }
}
