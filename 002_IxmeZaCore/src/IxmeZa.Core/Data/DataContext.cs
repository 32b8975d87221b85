/*
 * Stores entities derived from BaseEntity in a SQLite file named gui.db inside the config folder,
 * with sync and async versions of table creation, lookup by id, insert, update, delete and raw
 * queries. The constructor opens two connections on the same file: sync methods use one and async
 * methods use the other. Insert and Update stamp CreatedAt or UpdatedAt with local time before
 * writing, so callers do not set these.
 */
using IxmeZa.Core.Constants;
using IxmeZa.Core.Models.Entities;
using SQLite;

namespace IxmeZa.Core.Data;

public class DataContext
{
    /// <summary>
    /// Serves every synchronous method; the async methods go through the other connection, which
    /// points at the same file.
    /// </summary>
    private readonly SQLiteConnection _connection;
    private readonly SQLiteAsyncConnection _asyncConnection;

    public DataContext()
    {
        var databasePath = Path.Combine(CoreConstants.Folder.GetConfigPath(), "gui.db");
        // The false argument makes sqlite-net store DateTime values as text rather than ticks, and
        // both connections are opened the same way.
        _connection = new SQLiteConnection(databasePath, false);
        _asyncConnection = new SQLiteAsyncConnection(databasePath, false);
    }

    public CreateTableResult CreateTable<TEntity>() where TEntity : BaseEntity, new()
    {
        return _connection.CreateTable<TEntity>();
    }
    
    public async Task<CreateTableResult> CreateTableAsync<TEntity>() where TEntity : BaseEntity, new()
    {
        return await _asyncConnection.CreateTableAsync<TEntity>(); 
    }

    public bool DropTable<TEntity>() where TEntity : BaseEntity, new()
    {
        // DropTable returns a count from the library, and any value above zero is reported as
        // true.
        return _connection.DropTable<TEntity>() > 0;
    }

    public TEntity Get<TEntity>(int id) where TEntity : BaseEntity, new()
    {
        return _connection.Get<TEntity>(id);
    }

    public async Task<TEntity> GetAsync<TEntity>(int id) where TEntity : BaseEntity, new()
    {
        return await _asyncConnection.GetAsync<TEntity>(id);
    }

    public int Insert<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
    {
        // Overwrites any CreatedAt the caller set, so every insert is stamped with the time of the
        // write.
        entity.CreatedAt = DateTime.Now;
        return _connection.Insert(entity);
    }

    public async Task<int> InsertAsync<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
    {
        entity.CreatedAt = DateTime.Now;
        return await _asyncConnection.InsertAsync(entity);
    }

    public int Update<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
    {
        // Only UpdatedAt is refreshed here; CreatedAt keeps whatever the entity already holds.
        entity.UpdatedAt = DateTime.Now;
        return _connection.Update(entity);
    }

    public async Task<int> UpdateAsync<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
    {
        entity.UpdatedAt = DateTime.Now;
        return await _asyncConnection.UpdateAsync(entity);
    }

    public int Delete<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
    {
        return _connection.Delete(entity);
    }

    public async Task<int> DeleteAsync<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
    {
        return await _asyncConnection.DeleteAsync(entity);
    }

    public List<TEntity> Query<TEntity>(string sql) where TEntity : BaseEntity, new()
    {
        // The SQL text runs exactly as given, with no arguments bound, and result columns are
        // mapped onto TEntity properties.
        return _connection.Query<TEntity>(sql);
    }

    public async Task<List<TEntity>> QueryAsync<TEntity>(string sql) where TEntity : BaseEntity, new()
    {
        return await _asyncConnection.QueryAsync<TEntity>(sql);
    }
}
