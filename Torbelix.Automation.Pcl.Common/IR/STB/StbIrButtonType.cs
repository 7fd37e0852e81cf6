/*
 * Set-top box remote buttons numbered implicitly from None 0, so inserting a member renumbers
 * every later button and changes what stored or sent values mean.
 */
namespace Torbelix.Automation.Pcl.Common.IR.STB
{
	public enum STbIrButtonType
	{
        None,
		OnOff,
		Home,
		Tv,
        Fav,
        Plan,
		Help,
        Option_Red,
        Option_Green,
        Option_Yellow,
        Option_Blue,
        Volume_Up,
        Volume_Down,
        Mute,
        Ch_Up,
        Ch_Down,
        Key_Up,
        Key_Down,
        Key_Left,
        Key_Right,
        Select,
        Back,
        /// <summary>
        /// Trailing notes name the provider whose remote has this button.
        /// </summary>
        Showcase,//Dishtv
        Guide,
        Organiser,//Airtel
        Active,//Airtel
        Info,//Videocon
        Record,//Videocon
        Backward,
        Pause,
        Play,
        Forward,
		Key_1,
		Key_2,
		Key_3,
		Key_4,
		Key_5,
		Key_6,
		Key_7,
		Key_8,
		Key_9,
		Key_0,
        Key_Ok,
	}
}
