/*
 * Implements the member-less export contract, so the class is empty.
 */
using ProGradeFinance.Domain.Interfaces;

namespace ProGradeFinance.Infrastructure.Services;

public class ExportService : IExportService
{
}
