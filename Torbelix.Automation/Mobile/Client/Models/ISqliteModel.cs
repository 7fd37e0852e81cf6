/*
 * Gives each implementing model an integer Id that can be read and set.
 */
namespace Torbelix.Automation.Mobile.Client.Models
{
	public interface ISqliteModel
	{
		int Id { get; set; }
	}
}
