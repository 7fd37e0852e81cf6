/*
 * Holds a fixed table that maps each set-top-box button type to an array of unsigned integers,
 * along with a protocol type and a bit length stored beside it. GetCode looks a button up in that
 * table and returns its array, or null when the button has no entry. Several buttons map to an
 * empty array instead of being left out. Callers can therefore get a zero-length array for some
 * buttons and null for others, and must handle both. All members are static, so the table and
 * settings are shared by every caller in the process.
 */
using System.Collections.Generic;
using System.Linq;
using Torbelix.Automation.Pcl.Common.IR.STB;

namespace Torbelix.Automation.Pcl.Common.IR.STB.Mappings
{
    /// <summary>
    /// Never instantiated; the type initializer builds all of its state once, the first time any
    /// member is touched.
    /// </summary>
    public static class DishTvCodesMapping
    {
        /// <summary>
        /// Public static and not readonly, so any code can reassign it and every later reader sees
        /// the new value. The name is used as spelled.
        /// </summary>
        public static StbIRProtocolType ProtocalType = StbIRProtocolType.Raw;

        /// <summary>
        /// Also writable by any code. It is set to 0 here, while the other mapping in this folder
        /// uses 32 with its RC6 protocol type.
        /// </summary>
        public static int BitLength = 0;

        /// <summary>
        /// The collection initializer calls Add for each pair, so a repeated key would throw during
        /// type initialization and leave the whole class unusable. Only the reference is readonly:
        /// entries can still be added or replaced at run time. Array lengths differ from button to
        /// button (OnOff holds 21 values, Home holds 23), so no fixed length can be assumed. An
        /// empty array marks a button that is listed but has no values.
        /// </summary>
        public static readonly IDictionary<STbIrButtonType, uint[]> CodeMappings = new Dictionary<STbIrButtonType, uint[]>
        {
            {STbIrButtonType.OnOff, new uint[]{800, 850,850,850,800,850,1700,850,850,800,850,1700,1650,1700,800,850,1700,1650,1700,1700,800}},
            {STbIrButtonType.Home, new uint[]{850, 850,850,850,800,850,1650,850,850,850,850,1650,1650,900,800,1700,850,850,1650,850,800,900,800}},
            {STbIrButtonType.Tv, new uint[]{}},
            {STbIrButtonType.Fav, new uint[]{850, 850,800,850,850,850,1650,850,850,850,850,1650,850,850,1650,1700,1650,850,850,850,850,800,850}},
            {STbIrButtonType.Help, new uint[]{}},
            {STbIrButtonType.Option_Red, new uint[]{850, 850,1650,1700,1650,850,850,850,850,1650,1700,850,800,850,850,1650,1700,1700,1650}},
            {STbIrButtonType.Option_Green, new uint[]{850, 850,850,850,800,850,1700,850,800,850,850,1650,1700,1700,800,850,1700,800,850,1700,800,850,850}},
            {STbIrButtonType.Option_Yellow, new uint[]{850, 850,1650,1700,1650,850,850,850,800,1700,850,850,1650,850,850,850,800,1700,1650,850,850}},
            {STbIrButtonType.Option_Blue, new uint[]{850, 800,850,850,850,850,1650,850,850,850,800,1700,850,800,1700,850,800,850,850,1700,800,850,850,850,800}},
            {STbIrButtonType.Volume_Up, new uint[]{850, 850,1650,1700,1650,850,850,850,850,1650,850,850,1650,850,850,850,850,850,800,1700,1650}},
            {STbIrButtonType.Volume_Down, new uint[]{850, 850,800,850,850,850,1650,850,850,850,800,1700,1650,850,850,1700,1650,1700,1650,850,850}},
            {STbIrButtonType.Mute, new uint[]{850, 800,1700,1700,1650,850,850,800,850,1700,1650,1700,850,800,850,850,1650,850,850,1700,800}},
            {STbIrButtonType.Ch_Up, new uint[]{850, 850,800,850,850,850,1650,850,850,850,800,1700,1650,850,850,1700,800,850,850,850,1650,1700,850}},
            {STbIrButtonType.Ch_Down, new uint[]{850, 850,1700,1650,1700,850,800,850,850,1650,1700,850,850,1650,1700,1650,850,850,850,800,850}},
            {STbIrButtonType.Key_Up, new uint[]{850, 800,850,850,850,850,1650,850,850,850,800,1700,1650,850,850,850,850,800,850,850,850,850,800,850,850}},
            {STbIrButtonType.Key_Down, new uint[]{850, 850,1650,1700,1650,850,850,850,800,1700,1700,800,850,850,850,850,800,850,850,1650,850,850,850}},
            {STbIrButtonType.Key_Left, new uint[]{800, 850,850,850,800,850,1700,850,800,850,850,1700,1650,850,850,800,850,850,850,1650,850,850,1650}},
            {STbIrButtonType.Key_Right, new uint[]{850, 850,1650,1700,1650,850,850,850,800,1700,1650,850,850,850,850,800,850,1700,1650,1700,850}},
            {STbIrButtonType.Select, new uint[]{800, 850,1700,1650,1700,850,800,850,850,1650,1700,850,850,1650,850,850,800,850,850,850,1650}},
            {STbIrButtonType.Back, new uint[]{850, 800,1700,1700,1650,850,850,850,800,1700,850,800,850,850,850,850,1650,1700,1650,850,850}},
            {STbIrButtonType.Showcase, new uint[]{}},
            {STbIrButtonType.Guide, new uint[]{850, 850,1650,1700,1650,850,850,850,800,1700,1650,1700,850,850,800,900,800,850,1650,850,850}},
            {STbIrButtonType.Organiser, new uint[]{}},
            {STbIrButtonType.Active, new uint[]{}},
            {STbIrButtonType.Info, new uint[]{850, 850,800,850,850,850,1700,800,850,850,850,1650,850,850,1650,850,850,1700,1650,1700,800,850,850}},
            {STbIrButtonType.Key_1, new uint[]{850, 800,1700,1700,1650,850,850,850,800,1700,1650,1700,1650,850,850,850,850,1650,1700}},
            {STbIrButtonType.Key_2, new uint[]{850, 800,850,850,800,850,1700,850,800,850,850,1700,1650,1700,1650,850,850,1700,1650,850,850}},
            {STbIrButtonType.Key_3, new uint[]{850, 850,1650,1700,1650,850,800,900,800,1700,1650,1700,1650,900,800,1700,800,900,800,850,800}},
            {STbIrButtonType.Key_4, new uint[]{800, 900,800,850,800,900,1600,900,800,900,800,1700,1650,1700,1650,1700,1650,900,800,850,800}},
            {STbIrButtonType.Key_5, new uint[]{850, 850,1650,1700,1650,850,850,850,800,1700,1650,1700,1650,1700,1650,1700,850,850,850}},
            {STbIrButtonType.Key_6, new uint[]{800, 850,850,850,800,850,1650,900,800,850,850,1700,1600,1750,1600,1750,800,850,1650,1700,850}},
            {STbIrButtonType.Key_7, new uint[]{850, 800,1700,1650,1700,850,800,850,850,1700,1650,1700,1650,1700,850,850,800,850,1700}},
            {STbIrButtonType.Key_8, new uint[]{850, 850,800,900,800,850,1650,850,850,850,800,1700,1700,850,800,1700,1650,850,850,850,850,1650,850}},
            {STbIrButtonType.Key_9, new uint[]{800, 900,1600,1750,1600,900,800,900,800,1700,1600,950,750,1750,1600,900,800,1750,1600}},
            {STbIrButtonType.Key_0, new uint[]{850, 850,800,850,850,850,1650,850,850,850,800,1700,1650,1700,1650,900,800,850,850,850,800,1700,800}},
            {STbIrButtonType.Record, new uint[]{850, 850,800,900,800,850,1650,900,800,850,800,1700,1650,900,800,850,800,1750,1600,900,800,1700,800}},
            {STbIrButtonType.Backward, new uint[]{850, 850,1650,1700,1650,850,850,800,850,1700,850,800,850,850,1650,1700,1650,1700,1700}},
            {STbIrButtonType.Pause, new uint[]{850, 800,1700,1650,1700,850,800,850,850,1650,850,850,850,850,1650,850,850,1650,850,850,1650}},
            {STbIrButtonType.Play, new uint[]{850, 850,850,800,850,850,1700,800,850,850,850,1650,850,850,800,850,1700,850,800,850,850,1700,800,850,850}},
            {STbIrButtonType.Forward, new uint[]{850, 850,800,850,850,850,1650,850,850,850,850,1650,850,850,800,850,1700,1650,1700,850,800,1700,850}},
            {STbIrButtonType.Plan, new uint[]{}}
        };

        /// <summary>
        /// Returns the array stored in the table itself, not a copy. A caller that writes into the
        /// result changes what every later lookup for that button returns.
        /// </summary>
        public static uint[] GetCode(STbIrButtonType buttonType)
        {
           
            // This hashed key check decides between a real entry and null. The pair is fetched
            // only after it succeeds.
            if (CodeMappings.ContainsKey(buttonType))
            {
                // FirstOrDefault walks the entries in order and compares keys, so this second
                // lookup costs time in proportion to the table size. Because the key was just
                // confirmed present, it always finds a pair. For example, Tv is listed and comes
                // back as its empty array, not null.
                return CodeMappings.FirstOrDefault(k => k.Key == buttonType).Value;
            }
            // Reached only for button values that have no entry in the table, such as an enum
            // member not listed above.
            return null;
        }
    }
}
