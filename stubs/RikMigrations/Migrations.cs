// Stand-in for the RikMigrations library: the migration interface, the provider, tables and columns,
// turning the calls into SQLite DDL. Called members only.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace RikMigrations {
	public interface IMigration {
		void Up(DbProvider db);
		void Down(DbProvider db);
	}

	public enum ConstraintType {
		PrimaryKey
	}

	/// <summary>
	/// Runs the DDL of the tables handed out on one open SQLite connection.
	/// </summary>
	public class DbProvider {
		private readonly IDbConnection connection;

		public DbProvider(IDbConnection connection) {
			this.connection = connection;
		}

		public Table AddTable(string name) {
			return new Table(this, name, true);
		}

		public Table AlterTable(string name) {
			return new Table(this, name, false);
		}

		public void DropTable(string name) {
			Execute("DROP TABLE " + Quote(name));
		}

		public bool TableExists(string name) {
			using (IDbCommand command = connection.CreateCommand()) {
				command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = ?";
				IDbDataParameter parameter = command.CreateParameter();
				parameter.Value = name;
				command.Parameters.Add(parameter);
				return Convert.ToInt32(command.ExecuteScalar()) > 0;
			}
		}

		internal void Execute(string sql) {
			using (IDbCommand command = connection.CreateCommand()) {
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		internal static string Quote(string identifier) {
			return "\"" + identifier.Replace("\"", "\"\"") + "\"";
		}
	}

	/// <summary>
	/// A table to create or alter; nothing reaches the database until Save.
	/// </summary>
	public class Table {
		private readonly DbProvider provider;
		private readonly string name;
		private readonly bool create;
		private readonly List<Column> columns = new List<Column>();
		private readonly List<string> droppedColumns = new List<string>();
		private readonly List<string> constraints = new List<string>();

		internal Table(DbProvider provider, string name, bool create) {
			this.provider = provider;
			this.name = name;
			this.create = create;
		}

		public Column AddColumn(string name, Type type) {
			return AddColumn(name, type, 0);
		}

		/// <summary>
		/// A length of int.MaxValue (or 0) leaves the column unbounded.
		/// </summary>
		public Column AddColumn(string name, Type type, int length) {
			Column column = new Column(name, type, length);
			columns.Add(column);
			return column;
		}

		public void DropColumn(string name) {
			droppedColumns.Add(name);
		}

		public void AddConstraint(string name, ConstraintType type, params string[] columnNames) {
			constraints.Add("CONSTRAINT " + DbProvider.Quote(name) + " PRIMARY KEY (" + string.Join(", ", Array.ConvertAll(columnNames, DbProvider.Quote)) + ")");
		}

		public void Save() {
			if (create) {
				List<string> parts = columns.ConvertAll(c => c.ToSql());
				parts.AddRange(constraints);
				provider.Execute("CREATE TABLE " + DbProvider.Quote(name) + " (" + string.Join(", ", parts.ToArray()) + ")");
			} else {
				foreach (Column column in columns)
					provider.Execute("ALTER TABLE " + DbProvider.Quote(name) + " ADD COLUMN " + column.ToSql());
				foreach (string column in droppedColumns)
					provider.Execute("ALTER TABLE " + DbProvider.Quote(name) + " DROP COLUMN " + DbProvider.Quote(column));
			}
			columns.Clear();
			droppedColumns.Clear();
			constraints.Clear();
		}
	}

	public class Column {
		private readonly string name;
		private readonly Type type;
		private readonly int length;
		private bool primaryKey;
		private bool notNull;
		private string references;
		private object defaultValue;

		internal Column(string name, Type type, int length) {
			this.name = name;
			this.type = type;
			this.length = length;
		}

		public Column PrimaryKey() {
			primaryKey = true;
			return this;
		}

		public Column NotNull() {
			notNull = true;
			return this;
		}

		public Column References(string table, string column) {
			references = DbProvider.Quote(table) + " (" + DbProvider.Quote(column) + ")";
			return this;
		}

		public Column Default(object value) {
			defaultValue = value;
			return this;
		}

		/// <summary>
		/// Declared types are the names Mono.Data.Sqlite maps back to the CLR type when reading.
		/// </summary>
		internal string ToSql() {
			StringBuilder sql = new StringBuilder(DbProvider.Quote(name)).Append(' ').Append(TypeName());
			if (primaryKey)
				sql.Append(" PRIMARY KEY");
			if (notNull)
				sql.Append(" NOT NULL");
			if (references != null)
				sql.Append(" REFERENCES ").Append(references);
			if (defaultValue != null)
				sql.Append(" DEFAULT ").Append(defaultValue is bool ? ((bool)defaultValue ? "1" : "0") : Convert.ToString(defaultValue, System.Globalization.CultureInfo.InvariantCulture));
			return sql.ToString();
		}

		private string TypeName() {
			if (type == typeof(string))
				return length > 0 && length < int.MaxValue ? "VARCHAR(" + length + ")" : "TEXT";
			if (type == typeof(Guid))
				return "GUID";
			if (type == typeof(DateTime))
				return "DATETIME";
			if (type == typeof(bool))
				return "BOOLEAN";
			if (type == typeof(byte[]))
				return "BLOB";
			if (type == typeof(byte))
				return "TINYINT";
			if (type == typeof(short))
				return "SMALLINT";
			return "INTEGER";
		}
	}
}
