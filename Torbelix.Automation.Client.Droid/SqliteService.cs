using System;
using System.IO;
using SQLite;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.SqliteService))]

namespace Torbelix.Automation.Client.Droid
{
    /// <summary>
    /// The app's database: one file in the app's personal folder, made if missing (on Android it
    /// always exists; on .NET for Linux it is $HOME/Documents).
    /// </summary>
    public class SqliteService : ISqlite
    {
        public SQLiteConnection GetConnection()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "Torbelix.db3");
            return new SQLiteConnection(path);
        }
    }
}
