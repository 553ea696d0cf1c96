/*
 * Hashes passwords with BCrypt under a fresh salt at work factor 12. Verification rehashes using
 * the salt and factor stored inside the hash.
 */
using BCrypt.Net;
using ProGradeFinance.Domain.Interfaces;

namespace ProGradeFinance.Infrastructure.Services;

public class PasswordService : IPasswordService
{
    public string HashPassword(string password)
    {
        return BCrypt.Net.BCrypt.HashPassword(password, BCrypt.Net.BCrypt.GenerateSalt(12));
    }

    public bool VerifyPassword(string password, string hash)
    {
        return BCrypt.Net.BCrypt.Verify(password, hash);
    }
}
