/*
 * Set-top box provider profiles; each named member carries a TorbelixDescription with two strings,
 * and None has none.
 */
namespace Torbelix.Automation.Pcl.Common.IR.STB
{
	public enum IRProfileType
	{
        None = 0,
        [TorbelixDescription("TataSky","TataSky")]
		STB_TataSky = 1,
        [TorbelixDescription("Airtel", "Airtel")]
		STB_AirtelTv = 2,
        [TorbelixDescription("DishTv", "DishTv")]
		STB_DishTv = 3,
        [TorbelixDescription("Videocon D2H", "VideoconD2h")]
		STB_VideoconD2h = 4

	}
}
