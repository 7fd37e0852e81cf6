/*
 * Maps each set-top-box button type to a code stored as a decimal string, together with an RC6
 * protocol type and a bit length of 32. GetCode parses the string into an unsigned integer and
 * wraps it in a one-element array, so callers get the same uint[] shape as the Dish TV mapping.
 * Entries that fail to parse come back as null, the same result as a button missing from the
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using Torbelix.Automation.Pcl.Common.IR.STB;

namespace Torbelix.Automation.Pcl.Common.IR.STB.Mappings
{
    public static class TataSkyCodesMapping
    {
        /// <summary>
        /// Public static and writable, so a reassignment anywhere is seen by every caller.
        /// </summary>
        public static StbIRProtocolType ProtocalType = StbIRProtocolType.RC6;

        /// <summary>
        /// Also writable by any code, like the protocol type above.
        /// </summary>
        public static int BitLength = 32;

        /// <summary>
        /// Codes are kept as text and nothing checks them until GetCode parses them. A malformed
        /// entry only shows up as a null result for that one button.
        /// </summary>
        public static readonly IDictionary<STbIrButtonType, string> CodeMappings = new Dictionary<STbIrButtonType, string>
        {
            {STbIrButtonType.OnOff, "12582924"},
            {STbIrButtonType.Home, "12583044"},
            {STbIrButtonType.Tv, "12583040"},
            {STbIrButtonType.Fav, "12582972"},
            {STbIrButtonType.Help, "12583041"},
            {STbIrButtonType.Option_Red, "12583021"},
            {STbIrButtonType.Option_Green, "12583022"},
            {STbIrButtonType.Option_Yellow, "12583023"},
            {STbIrButtonType.Option_Blue, "12583024"},
            {STbIrButtonType.Volume_Up, "12582928"},
            {STbIrButtonType.Volume_Down, "12582929"},
            {STbIrButtonType.Mute, "12582925"},
            {STbIrButtonType.Ch_Up, "12582944"},
            {STbIrButtonType.Ch_Down, "12582945"},
            {STbIrButtonType.Key_Up, "12583000"},
            {STbIrButtonType.Key_Down, "12583001"},
            {STbIrButtonType.Key_Left, "12583002"},
            {STbIrButtonType.Key_Right, "12583003"},
            {STbIrButtonType.Select, "12583004"},
            {STbIrButtonType.Back, "12583043"},
            {STbIrButtonType.Showcase, "12583037"},
            {STbIrButtonType.Guide, "12583116"},
            {STbIrButtonType.Organiser, "12583038"},
            {STbIrButtonType.Active, "12583157"},
            {STbIrButtonType.Info, "12583115"},
            {STbIrButtonType.Key_1, "12582913"},
            {STbIrButtonType.Key_2, "12582914"},
            {STbIrButtonType.Key_3, "12582915"},
            {STbIrButtonType.Key_4, "12582916"},
            {STbIrButtonType.Key_5, "12582917"},
            {STbIrButtonType.Key_6, "12582918"},
            {STbIrButtonType.Key_7, "12582919"},
            {STbIrButtonType.Key_8, "12582920"},
            {STbIrButtonType.Key_9, "12582921"},
            {STbIrButtonType.Key_0, "12582912"},
            {STbIrButtonType.Record, ""},
            {STbIrButtonType.Backward, ""},
            {STbIrButtonType.Pause, ""},
            {STbIrButtonType.Play, ""},
            {STbIrButtonType.Forward, ""},
            {STbIrButtonType.Plan, ""}
        };

        /// <summary>
        /// The result is either null or an array holding exactly one element.
        /// </summary>
        public static uint[] GetCode(STbIrButtonType buttonType)
        {
            if (CodeMappings.ContainsKey(buttonType))
            {
               // A linear scan after the hashed check above; here the pair is certain to be found.
               var result = CodeMappings.FirstOrDefault(k => k.Key == buttonType);
                uint code;
                // TryParse returns false instead of throwing for empty text (as for Record through
                // Plan) and for values too large for a uint. For example, "12582924" parses to
                // 12582924 and gives the array { 12582924 }.
                if (uint.TryParse(result.Value, out code))
                {
                    // A new array is created on each call, so a caller that changes it does not
                    // affect the table.
                    return new uint[] { code };
                }
               // Null for a button that is listed but whose text does not parse.
               return null;
            }
            // Null for a button that has no entry in the table.
            return null;
        }
    }
}
