/*
 * Export contract with no members; ExportService implements it.
 */
namespace ProGradeFinance.Domain.Interfaces;

public interface IExportService
{
}
