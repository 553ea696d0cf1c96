/*
 * Entity Framework Core implementation of the repository over the context's set for T. Reads go to
 * the database, while writes only change tracking state.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using ProGradeFinance.Domain.Interfaces;
using ProGradeFinance.Infrastructure.Data;

namespace ProGradeFinance.Infrastructure.Repositories;

public class GenericRepository<T> : IRepository<T> where T : class
{
    // Changes are only tracked here; the unit of work that shares the context saves them.
    private readonly DbSet<T> _set;

    public GenericRepository(AppDbContext context)
    {
        _set = context.Set<T>();
    }

    /// <summary>
    /// FindAsync returns an entity this context already tracks without a query, otherwise queries
    /// by key; it returns null when no row matches.
    /// </summary>
    public async Task<T?> GetByIdAsync(Guid id, CancellationToken ct = default)
        => await _set.FindAsync([id], ct);

    public async Task<IReadOnlyList<T>> GetAllAsync(CancellationToken ct = default)
        => await _set.ToListAsync(ct);

    /// <summary>
    /// The predicate is translated to SQL by the provider; a predicate it cannot translate throws
    /// when the list is built.
    /// </summary>
    public async Task<IReadOnlyList<T>> FindAsync(Expression<Func<T, bool>> predicate, CancellationToken ct = default)
        => await _set.Where(predicate).ToListAsync(ct);

    /// <summary>
    /// Marks the entity Added; no row exists until the unit of work saves.
    /// </summary>
    public async Task AddAsync(T entity, CancellationToken ct = default)
        => await _set.AddAsync(entity, ct);

    /// <summary>
    /// Marks the entity Modified, so the next save writes all of its columns.
    /// </summary>
    public void Update(T entity) => _set.Update(entity);

    /// <summary>
    /// Marks the entity Deleted; the row goes on the next save.
    /// </summary>
    public void Remove(T entity) => _set.Remove(entity);
}
