/*
 * Shared SQLite columns: an auto-incremented primary key plus creation and update times.
 */
using SQLite;

namespace IxmeZa.Core.Models.Entities
{
    public abstract class BaseEntity
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}
