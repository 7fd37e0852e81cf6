/*
 * Supplies a SQLite connection and leaves how it is created to the implementer.
 */
using SQLite;

namespace Torbelix.Automation.Client
{
	public interface ISqlite
	{
		SQLiteConnection GetConnection();
	}
}
