/*
 * Hashes a password and checks a password against a hash.
 */
namespace ProGradeFinance.Domain.Interfaces;

public interface IPasswordService
{
    string HashPassword(string password);
    bool VerifyPassword(string password, string hash);
}
