/*
 * Base for these models: supplies an auto-incrementing SQLite primary key, an unstored IsNew flag
 * that the constructor sets to true, and PropertyChanged raising for derived setters.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Torbelix.Automation.Mobile.Client.Models
{
    public class ModelBase : ISqliteModel, INotifyPropertyChanged
    {
        public ModelBase()
        {
            IsNew = true;
        }
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        [SQLite.Ignore]
        public bool IsNew { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name; with no subscribers nothing
        /// happens.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
